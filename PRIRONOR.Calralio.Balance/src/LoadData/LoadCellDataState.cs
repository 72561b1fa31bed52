/*
 * States for loading a cell data file into the device, from choosing the file through
 * confirmations and a mode switch to Finished.
 */
namespace PRIRONOR.Calralio.Balance.LoadData
{
    public enum LoadCellDataState
    {
        AwaitingFileName,
        FileIsOpen,
        AwaitingWrongIdConfirmation,
        AwaitingWrongFileTypeConfirmation,
        AwaitingLoadFileConfirmation,
        AwaitingFinishLoadFile,
        ReadyToFinish,
        SwitchingMode,
        FileLoadedToDevice,
        AwaitingApprovedModeSwitch,
        NotPossibleToContinue,
        LoadedWithWarnings,
        AwaitBalanceIsReady,
        None,
        Finished,
        // Other names the code uses for these values.
        AwaitingWeighingPanRemoval,
        /// <summary>
        /// Unlike aliases, these two take new values after Finished instead of sharing an existing
        /// member's value.
        /// </summary>
        TransitionToServiceMode
    }
}
