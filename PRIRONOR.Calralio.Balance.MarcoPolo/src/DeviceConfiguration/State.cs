/*
 * Enumerates device configuration states, from awaiting a file name through the download outcomes
 * and balance mode switching.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.DeviceConfiguration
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
