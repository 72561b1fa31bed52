/*
 * Picks the instruction for the DSens test view. Unlike the burette and DDrive view models, it
 * adds its own text only when a check fails. When idle and a module is missing from DSM or has a
 * different customer ID, a bold warning with the start-test hint is shown. Otherwise, whether idle
 * or running, the base instruction applies.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.Style.Controls;
using Instruction = PRIRONOR.Calralio.Style.Controls.Instruction;
using AquariusText = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor
{
    public abstract class DSensorTestBaseActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        private readonly DSensorTestBaseActivity _activity;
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
                    // The DSM check comes first when both fail, so the customer ID warning appears
                    // only for modules known in DSM.
                    if (!_activity.ModulesAreInDsm)
                    {
                        return new Instruction(AquariusText.ConnectedDSensDoesNotExistInDsm + "\n" + AquariusText.ClickTheTestButtonToStartTest, AquariusText.ClickFinishToEndTheTask, InstructionCharacter.Bold);
                    }
                    if (!_activity.ModulesHaveSameCustomerIdAsEva)
                    {
                        return new Instruction(AquariusText.ConnectedDSensHasDifferentCustomerId + "\n" + AquariusText.ClickTheTestButtonToStartTest, AquariusText.ClickFinishToEndTheTask, InstructionCharacter.Bold);
                    }
                }

                // Reached while a test runs or when both checks pass.
                return base.Instruction;
            }
        }
        

        public DSensorTestBaseActivityViewModel(DSensorTestBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
        }
    }
}
