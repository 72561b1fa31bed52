/*
 * Chooses the instruction shown for a DDrive functional test, and defers to the checklist base
 * view model while a test runs. When idle, a module missing from DSM gets a bold warning on its
 * own, with no test instruction or finish hint. A differing customer ID gets a bold warning
 * followed by the instruction and the finish hint.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.Style.Controls;
using Instruction = PRIRONOR.Calralio.Style.Controls.Instruction;
using AquariusText = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DDrive
{
    public abstract class DDriveTestBaseActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        /// <summary>
        /// Typed reference to the activity for reading its DSM and customer ID checks.
        /// </summary>
        private readonly DDriveTestBaseActivity _activity;
        protected override string ChecklistServiceManualNumber
        {
            get { return "ServiceManual"; }
        }

        /// <summary>
        /// Gets the description or instruction text.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                if (!IsTestRunning)
                {
                    // Checked first, so a module missing from DSM never shows the customer ID
                    // warning.
                    if (!_activity.ModulesAreInDsm)
                    {
                        return new Instruction(AquariusText.ConnectedDDriveDoesNotExistInDsmFunctionalTest, InstructionCharacter.Bold);
                    }
                    if (!_activity.ModulesHaveSameCustomerIdAsEva)
                    {
                        return new Instruction(AquariusText.ConnectedDDriveHasDifferentCustomerId + "\n" + AquariusText.DDriveFunctionalTestsInstruction, AquariusText.ClickFinishToEndTheTask, InstructionCharacter.Bold);
                    }
                    // Both checks passed, so the plain instruction is shown without bold emphasis.
                    return new Instruction(AquariusText.DDriveFunctionalTestsInstruction, AquariusText.ClickFinishToEndTheTask);
                }

                return base.Instruction;
            }
        }

        public DDriveTestBaseActivityViewModel(DDriveTestBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
        }
    }
}
