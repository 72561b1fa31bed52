/*
 * Names the rotation position adjustment states, covering start, run, test and repeat, tower
 * moves, save and reset with their failures; only ReadyState has an explicit value (0), so the
 * rest number from declaration order.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RotationPosition
{
    public enum RotationPositionAdjustmentState
    {
        ReadyState = 0,
        ResetMechanicsState,
        RotationPositionAdjustmentFailedState,
        RotationPositionAdjustmentStartedState,
        RotationPositionAdjustmentSaveState,
        RotationPositionAdjustmentSaveFailedState,
        RotationPositionAdjustmentRunningState,
        RotationPositionAdjustmentTestRunningState,
        RotationPositionAdjustmentTestRepeatState,
        ReadyToFinishState,
        TowerMovingState,
        RotationPositionAdjustmentTestState,
        ResetRotationAdjustmentSate,
        ResetRotationAdjustmentFailedSate
    }
}
