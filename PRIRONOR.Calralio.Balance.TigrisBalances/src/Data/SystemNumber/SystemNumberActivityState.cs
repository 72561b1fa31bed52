/*
 * System number activity states, covering idle, initialization, mode switching, editing, errors
 * and finishing.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.Data.SystemNumber {
    public enum SystemNumberActivityState {
        IdleState,
        ReadyState,
        ErrorState,
        FinishedState,
        ReadyToFinishState,
        InitializeState,
        EditState,
        SwitchingMode,
        AwaitingApprovedModeSwitch,
        NotPossibleToContinue
    }
}
