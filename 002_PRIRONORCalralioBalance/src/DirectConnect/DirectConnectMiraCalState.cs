namespace PRIRONOR.Calralio.Balance.DirectConnect
{
    /// <summary>
    /// Steps of the direct connection flow, from waiting to start through verification, service
    /// start and mode switch to finish.
    /// </summary>
    public enum DirectConnectMiraCalState
    {
        AwaitingStart,
        Verifying,
        VerificationFailed,
        AwaitingServiceStart,
        StartingService,
        ServiceStarted,
        ServiceIssueFoundServiceInactive,
        ServiceIssueFoundServiceActive,
        SwitchingMode,
        AwaitingApprovedModeSwitch,
        ReadyToFinish,
        Finished
    }
}
