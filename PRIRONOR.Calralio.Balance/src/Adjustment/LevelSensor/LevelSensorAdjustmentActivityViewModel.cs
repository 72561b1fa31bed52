/*
 * View model for the plain level-sensor adjustment, passing its activity and notifier unchanged to
 * the shared base view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensor
{
    public class LevelSensorAdjustmentActivityViewModel : LevelSensorAdjustmentBaseActivityViewModel
    {
        public LevelSensorAdjustmentActivityViewModel(LevelSensorAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
