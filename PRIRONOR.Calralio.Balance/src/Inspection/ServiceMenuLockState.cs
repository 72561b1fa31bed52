/*
 * Service menu lock states; Initialized is zero and so the default.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    public enum ServiceMenuLockState
    {
        Initialized,
        Ready,
        SwitchingMode,
        AwaitingApprovedModeSwitch,
        Downloading,
        Error
    }
}
