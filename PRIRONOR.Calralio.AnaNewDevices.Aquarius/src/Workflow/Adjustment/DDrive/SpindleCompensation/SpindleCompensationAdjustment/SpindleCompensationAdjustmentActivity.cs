/*
 * Spindle compensation adjustment activity; it forwards its matching executable to the adjustment
 * base, which supplies UpcomingChapters, and adds no behaviour of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.SpindleCompensation.SpindleCompensationAdjustment
{
    public class SpindleCompensationAdjustmentActivity : AdjustmentWorkflowBaseActivity
    {
        public SpindleCompensationAdjustmentActivity(SpindleCompensationAdjustmentExecutable executable)
          : base(executable)
        {
        }
    }
}
