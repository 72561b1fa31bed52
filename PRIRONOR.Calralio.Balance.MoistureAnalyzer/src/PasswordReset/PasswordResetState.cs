namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.PasswordReset
{
    /// <summary>
    /// Steps of the password reset: the switch to service mode, the selection, the reset and the end.
    /// </summary>
    public enum PasswordResetState
    {
        Initial,
        SwitchingMode,
        AwaitingApprovedModeSwitch,
        Ready,
        Resetting,
        ReadyToFinish,
        Finished,
        Error
    }
}
