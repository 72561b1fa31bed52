/*
 * Supplies the instruction text for the functional test's closing-steps activity, choosing it from
 * the activity's current state; everything else comes from the shared closing-steps base view
 * model.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.ClosingSteps;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.ClosingSteps
{
    public class ClosingStepsActivityViewModel : ClosingStepsBaseActivityViewModel
    {
        /// <summary>
        /// A new Instruction is built on every read from the live state, so callers see the change
        /// as soon as the state moves on.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // Until the steps are started the user is asked to start; in every later state the
                // confirm text is shown.
                switch (Activity.State)
                {
                case ClosingStepsActivityState.Initialize:
                case ClosingStepsActivityState.Initialized:
                    return new Instruction(AquariusText.ClickStartToStartFinalSteps);

                // Any state not listed above, not only a running one, gets the two-part
                // finish-and-confirm instruction.
                default:
                    return new Instruction(AquariusText.FinishFunctionalTestAsDescribed, AquariusText.ConfirmFinalSteps);
                }
            }
        }

        public ClosingStepsActivityViewModel(ClosingStepsActivity activity) : base(activity)
        {
        }
    }
}
