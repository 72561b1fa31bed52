/*
 * Service date activity states; AwaitingApprovedModeSwitch is zero and the default, not IdleState.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    public enum ServiceDateActivityState
    {
        AwaitingApprovedModeSwitch,
        SwitchingMode,

        LoadDateState,

        ReadyState,
        IdleState,
        ErrorState
    }
}
