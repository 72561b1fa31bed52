/*
 * Names the tower's Z adjustment states, including rack mounting, a fatal error state, and reset
 * with its failure.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.Tower
{
    public enum TowerAdjustmentState
    {
        ReadyState = 0,
        ResetMechanicsState = 1,
        StartZAdjustmentFailedState,
        StartZAdjustmentState,
        SaveZAdjustmentState,
        MountRackState,
        RunZAdjustmentState,
        StartZAdjustmentDoneState,
        ResetZAdjustmentState,
        ResetZAdjustmentFailedState,
        FatalZAdjustmentError,
        ReadyToFinishState
    }
}
