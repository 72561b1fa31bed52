/*
 * States of a dosing lift; ReadyState is 0 and the default.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public enum DosingLiftState
    {
        ReadyState,
        RunningState,
        ErrorState,
        FinishedState,
        ReadyToFinishState,
        ReadyToLockState
    }
}
