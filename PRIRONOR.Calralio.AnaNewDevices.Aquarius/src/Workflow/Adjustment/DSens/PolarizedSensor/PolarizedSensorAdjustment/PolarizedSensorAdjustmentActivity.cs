/*
 * Polarized sensor adjustment activity; it only hands its matching executable to the adjustment
 * base, which supplies UpcomingChapters and all other behaviour.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.PolarizedSensorAdjustment
{
    public class PolarizedSensorAdjustmentActivity : AdjustmentWorkflowBaseActivity
    {
        public PolarizedSensorAdjustmentActivity(PolarizedSensorAdjustmentExecutable executable)
          : base(executable)
        {
        }
    }
}
