/*
 * States of a device configuration download, from waiting for a file name through the download
 * outcomes and mode switching.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DeviceConfiguration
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
