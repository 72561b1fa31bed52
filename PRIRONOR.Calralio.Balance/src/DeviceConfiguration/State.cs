/*
 * Stages of a device configuration download, from awaiting a file name to its outcome and mode
 * switching.
 */
namespace PRIRONOR.Calralio.Balance.DeviceConfiguration
{
    public enum State
    {
        AwaitingFileName,
        ReadyToDownload,
        ReadyToDownloadWithWarning,
        Downloading,
        DownloadFinished,
        DownloadFinishedWithErrors,
        DownloadFailed,
        SwitchingMode,
        AwaitingModeSwitch
    }

}
