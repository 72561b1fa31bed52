/*
 * View model for polarized sensor adjustment; the instruction, finish label and upcoming chapters
 * come unchanged from the adjustment base view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.PolarizedSensorAdjustment
{
    public class PolarizedSensorAdjustmentActivityViewModel : AdjustmentWorkflowBaseActivityViewModel
    {
        public PolarizedSensorAdjustmentActivityViewModel(PolarizedSensorAdjustmentActivity activity)
          : base(activity)
        {
        }
    }
}
