/*
 * View model for the spindle compensation adjustment step; the instruction, finish label and
 * upcoming chapters all come unchanged from the adjustment base view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.SpindleCompensation.SpindleCompensationAdjustment
{
    public class SpindleCompensationAdjustmentActivityViewModel : AdjustmentWorkflowBaseActivityViewModel
    {
        public SpindleCompensationAdjustmentActivityViewModel(
          SpindleCompensationAdjustmentActivity activity)
          : base(activity)
        {
        }
    }
}
