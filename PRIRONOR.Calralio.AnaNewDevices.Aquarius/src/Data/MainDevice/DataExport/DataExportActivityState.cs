/*
 * Lists the states an export activity moves through, from initializing to ready to finish.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport
{
    public enum DataExportActivityState
    {
        Initializing,

        Ready,

        GettingData,

        ReadyToFinish,
    }
}
