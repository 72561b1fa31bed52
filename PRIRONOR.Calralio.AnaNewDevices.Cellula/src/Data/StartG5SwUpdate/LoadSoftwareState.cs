/*
 * Lists the steps of loading a software file onto a device. None has value 8, so the default value
 * of this enum is AwaitingFileName, not None.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.StartG5SwUpdate
{
    public enum LoadSoftwareState
    {
        AwaitingFileName,
        FileIsOpen,
        AwaitingWrongFileTypeConfirmation,
        AwaitingLoadFileConfirmation,
        AwaitingFinishLoadFile,
        ReadyToFinish,
        FileLoadedToDevice,
        LoadedWithWarnings,
        None,
        Finished
    }
}
