/*
 * Piston home position adjustment activity that accepts only its matching executable; all
 * behaviour, UpcomingChapters included, comes from the adjustment base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonHomePosition.PistonHomePositionAdjustment
{
    public class PistonHomePositionAdjustmentActivity : AdjustmentWorkflowBaseActivity
    {
        public PistonHomePositionAdjustmentActivity(PistonHomePositionAdjustmentExecutable executable)
          : base(executable)
        {
        }
    }
}
