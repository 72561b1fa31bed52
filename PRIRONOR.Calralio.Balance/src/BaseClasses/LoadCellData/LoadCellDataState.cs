
namespace PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData
{
    /// <summary>
    /// States of loading a load cell data file to the device.
    /// </summary>
    public enum LoadCellDataState
    {
        /// <summary>
        /// Waiting for user 
        /// </summary>
        AwaitingFileName,
        /// <summary>
        /// File is open
        /// </summary>
        FileIsOpen,
        /// <summary>
        /// User should confirm load file anyway
        /// </summary>
        AwaitingWrongIdConfirmation,
        /// <summary>
        /// User shold confirm to use load file of wrong type
        /// </summary>
        AwaitingWrongFileTypeConfirmation,
        /// <summary>
        /// User should confirm select file to be loaded ( to device)
        /// </summary>
        AwaitingLoadFileConfirmation,
        /// <summary>
        /// Wait for load to finish ( to device )
        /// </summary>
        AwaitingFinishLoadFile,
        /// <summary>
        /// Ready to finish  -  to device
        /// </summary>
        ReadyToFinish,
        /// <summary>
        /// Switching the mode
        /// </summary>
        SwitchingMode,     
        /// <summary>
        /// File is "loaded" in Device , but will not be stored into device configuration until the device had end the extension , result returs OK , and a proper message is displayed.
        /// </summary>
        FileLoadedToDevice,

        /// <summary>
        /// Wait until the device change the mode, Load to device should be only worke in diagnostic mode 
        /// When user should load file to device it should change mode to diagnostic mode, but device could not do that 
        /// in this condition, for example user in the middle of adjustment, or in adjustment mode , device could not switch mode.
        /// </summary>
        AwaitingApprovedModeSwitch,

        /// <summary>
        /// any reasons which can not aproped by user .
        /// </summary>
        NotPossibleToContinue,

        /// <summary>
        /// The device has been loaded with the file, but with unexpected changes. Some parameters defined by the file could not be accepted , go back with weighing configuration mode.
        /// </summary>
        LoadedWithWarnings,

        /// <summary>
        /// before return to device informtion check if the device is ready , 
        /// for example  when this extension exit withour reset the device and the balance had restart it will take a time before device is ready,
        /// </summary>
        AwaitBalanceIsReady,

        /// <summary>
        /// No state set.
        /// </summary>
        None,

        /// <summary>
        /// Terminal state.
        /// </summary>
        Finished,
        // The names the Tigris balances (part 032) use.
        BalancePrepare, CompleteBalance, ContentError, Error, Idle, InBalanceMode1, InitializationFailed, Initializing, LoadCellDataOk, LoadCellDataReady, PleaseConfigureManually, WaitingForUserInteraction, WrongLoadCellData
    }
}
