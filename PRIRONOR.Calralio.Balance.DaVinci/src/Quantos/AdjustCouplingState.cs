/*
 * States of a coupling adjustment; no values are set, so ReadyState is 0 and the default, and each
 * later member counts up by one.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public enum AdjustCouplingState
    {
        ReadyState,
        RunningState,
        ErrorState,
        FinishedState,
        InitializeState,
        ReadyToFinishState,
        WrongHeadTypeState,
        HighestPositionReached,
        LowestPositionReached,
        InsertDosingHeadState,
        PrepareDeviceForAdjustmentState,
        CouplingPosOutOfRangeState
    }
}
