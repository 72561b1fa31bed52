/*
 * States of the DirectConnect verification and service flow; AwaitingStart is zero, so a new field
 * starts there.
 */
namespace PRIRONOR.Calralio.Balance.DirectConnect
{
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
        Finished,
        PassedValidation,
        Cancelled,
        // The names the DirectConnect activity uses for the same steps.
        Idle = AwaitingStart,
        /// <summary>
        /// An alias holds the same value as the member it names, so a switch may list only one of
        /// Connected and ServiceStarted.
        /// </summary>
        Connected = ServiceStarted,
        FailedValidation = VerificationFailed
    }
}
