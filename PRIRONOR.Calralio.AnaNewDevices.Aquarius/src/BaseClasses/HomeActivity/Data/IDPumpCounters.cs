/*
 * Declares the DPump counter properties whose DeviceProperties StatusAndStatistics reads.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data
{
    public interface IDPumpCounters : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
