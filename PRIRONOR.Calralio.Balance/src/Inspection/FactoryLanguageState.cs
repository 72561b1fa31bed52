/*
 * Factory language edit states, Idle (zero) through mode switch, editing and download to Finished.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    public enum FactoryLanguageState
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
