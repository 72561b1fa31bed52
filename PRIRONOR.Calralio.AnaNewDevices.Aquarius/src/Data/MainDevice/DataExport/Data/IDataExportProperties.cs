/*
 * No members; a distinct device-properties type for data export settings.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport.Data
{
    public interface IDataExportProperties : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
