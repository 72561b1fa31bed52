/*
 * View model for the piston home position adjustment step, inheriting the default step-by-step
 * instruction, the finish label and the upcoming chapters from the adjustment base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonHomePosition.PistonHomePositionAdjustment
{
    public class PistonHomePositionAdjustmentActivityViewModel : AdjustmentWorkflowBaseActivityViewModel
    {
        public PistonHomePositionAdjustmentActivityViewModel(
          PistonHomePositionAdjustmentActivity activity)
          : base(activity)
        {
        }
    }
}
