/*
 * States for loading a PCBA data file; the first eleven match LoadCellDataState in name and value,
 * but None and Finished sit two lower here, so convert between them by name.
 */
namespace PRIRONOR.Calralio.Balance.LoadData
{
    public enum LoadPcbaDataState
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
        None,
        Finished
    }
}
