/*
 * Supplies the on-screen instruction for a burette functional test, and hands back to the
 * checklist base view model's instruction once a test is running. Before a test starts, it asks
 * the activity whether the connected modules are known in DSM and whether they share the customer
 * ID. The first failed check picks a bold warning, which is shown before the usual burette
 * instruction.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using AquariusText = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette
{
    public abstract class BuretteTestBaseActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        /// <summary>
        /// Typed reference to the activity so the burette module checks can be read directly.
        /// </summary>
        private readonly BuretteTestBaseActivity _activity;
        protected override string ChecklistServiceManualNumber
        {
            get { return "ServiceManual"; }
        }

        /// <summary>
        /// Gets the description or instruction text.
        /// </summary>
        public override PRIRONOR.Calralio.Style.Controls.Instruction Instruction
        {
            get
            {
                // Only the idle state is customised; while a test runs, the base instruction
                // applies unchanged.
                if (!IsTestRunning)
                {
                    // The DSM check comes first, so a module that is missing from DSM shows only
                    // that warning, even if its customer ID also differs.
                    if (!_activity.ModulesAreInDsm)
                    {
                        return new PRIRONOR.Calralio.Style.Controls.Instruction(AquariusText.ConnectedBuretteDoesNotExistInDsm + "\n" + AquariusText.BuretteFunctionalTestsInstruction, AquariusText.ClickFinishToEndTheTask, PRIRONOR.Calralio.Style.Controls.InstructionCharacter.Bold);
                    }
                    if (!_activity.ModulesHaveSameCustomerIdAsEva)
                    {
                        return new PRIRONOR.Calralio.Style.Controls.Instruction(AquariusText.ConnectedBuretteHasDifferentCustomerId + "\n" + AquariusText.BuretteFunctionalTestsInstruction, AquariusText.ClickFinishToEndTheTask, PRIRONOR.Calralio.Style.Controls.InstructionCharacter.Bold);
                    }

                    // Both checks passed, so the normal instruction and finish hint are shown
                    // without bold emphasis.
                    return new PRIRONOR.Calralio.Style.Controls.Instruction(AquariusText.BuretteFunctionalTestsInstruction, AquariusText.ClickFinishToEndTheTask);
                }

                return base.Instruction;
            }
        }

        public BuretteTestBaseActivityViewModel(BuretteTestBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
        }
    }
}
