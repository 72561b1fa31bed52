/*
 * Reuses the auto mechanics test view model unchanged for the after-adjustment activity, passing
 * that activity straight to the base constructor.
 */
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.TestsAfterAdjustment.Automechanics
{
    public class AutoMechanicsTestAfterAdjustmentActivityViewModel : AutoTests.Mechanics.AutoMechanicsTestActivityViewModel
    {
        public AutoMechanicsTestAfterAdjustmentActivityViewModel(AutoMechanicsTestAfterAdjustmentActivity activity)
            : base(activity)
        {
            // Do nothing
        }
    }
}
