/*
 * Next battery change edit states, listed in the same names and order as FactoryLanguageState.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    public enum NextBatteryChangeState
    {
        Idle,
        AwaitingApprovedModeSwitch,
        SwitchingMode,
        Editing,
        Downloading,
        Error,
        Finished
    }
}
