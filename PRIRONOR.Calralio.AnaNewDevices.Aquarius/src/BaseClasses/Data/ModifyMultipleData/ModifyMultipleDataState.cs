/*
 * Stages of the modify-multiple-data flow, where Initializing is 0 and so the default.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData
{
    public enum ModifyMultipleDataState
    {
        Initializing,
        Ready,
        Downloading,
        Error,
        ReadyToFinish
    }
}
