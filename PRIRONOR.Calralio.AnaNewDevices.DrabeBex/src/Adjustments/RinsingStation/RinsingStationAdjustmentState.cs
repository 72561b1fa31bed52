/*
 * Names the rinsing station adjustment states: reset, start, adjust steps, device moves, save and
 * reset with their failure variants, and ready-to-finish.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RinsingStation
{
    public enum RinsingStationAdjustmentState
    {
        ReadyState = 0,
        ResetMechanicsState = 1,
        StartRinsingStationAdjustmentFailedState,
        StartRinsingStationAdjustmentState,
        SaveRinsingStationAdjustmentState,
        SaveRinsingStationAdjustmentFailedState,
        DoAdjustStepState,
        ResetRinsingStationAdjustmentSate,
        ResetRinsingStationAdjustmentFailedSate,
        MoveDeviceState,
        MoveDeviceFailedSate,
        ReadyToFinishState
    }
}
