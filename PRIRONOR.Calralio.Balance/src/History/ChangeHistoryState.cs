namespace PRIRONOR.Calralio.Balance.History
{
    /// <summary>
    /// Steps of loading change history, which needs a mode switch before loading.
    /// </summary>
    public enum ChangeHistoryState
    {
        AwaitingStart,
        SwitchingMode,
        AwaitingModeSwitch,
        Loading,
        Ready,
        // The names the Tigris balances (part 032) use.
        Running = Loading
    }
}
