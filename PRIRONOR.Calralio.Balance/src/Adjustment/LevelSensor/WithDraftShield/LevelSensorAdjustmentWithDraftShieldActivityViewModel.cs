/*
 * View model for the draft-shield level-sensor adjustment; it accepts only the draft-shield
 * activity type and otherwise uses the shared base view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensor.WithDraftShield
{
    public class LevelSensorAdjustmentWithDraftShieldActivityViewModel
        : LevelSensorAdjustmentBaseActivityViewModel
    {
        public LevelSensorAdjustmentWithDraftShieldActivityViewModel(LevelSensorAdjustmentWithDraftShieldActivity activity, IEventNotifier eventNotifier):base(activity, eventNotifier)
        {
        }
    }
}
