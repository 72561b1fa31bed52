namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.FirmwareUpdate
{
    /// <summary>
    /// Provides all states for the firmware update
    /// </summary>
    public enum FirmwareUpdateState
    {
        /// <summary>
        /// Wait till the firmware for the instrument is found
        /// </summary>
        WaitFirmwareSelectionState,

        /// <summary>
        /// The firmware for the instrument is found
        /// </summary>
        FirmWareSelectedState,

        /// <summary>
        /// The firmware is in the download mode
        /// </summary>
        DownloadFirmwareState,

        /// <summary>
        /// The download of the firmware is failed
        /// </summary>
        DownloadErrorState,

        /// <summary>
        /// The download of the firmware is done
        /// </summary>
        FirmwareDownloadDoneState,

        /// <summary>
        /// No firmware for DrabeBex available
        /// </summary>
        NoFirmwareFoundState,
    }
}
