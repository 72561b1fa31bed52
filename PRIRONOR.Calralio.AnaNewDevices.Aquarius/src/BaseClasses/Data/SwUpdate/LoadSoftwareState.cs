/*
 * Software load states: None is 8, so an unset value reads as AwaitingFileName (0), not None.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SwUpdate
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
        Finished,
    }
}
