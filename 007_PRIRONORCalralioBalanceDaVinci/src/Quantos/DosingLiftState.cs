using System.Diagnostics.CodeAnalysis;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    [ExcludeFromCodeCoverage]
    public enum DosingLiftState
    {
        /// <summary>
        /// Implicit values follow declaration order; reordering changes the numbers behind each
        /// state.
        /// </summary>
        ReadyState,
        RunningState,
        ErrorState,
        FinishedState,
        ReadyToFinishState,
        ReadyToLockState
    }
}
