/*
 * Adds no members; StatusAndStatistics reads its DeviceProperties to build the burette counters.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity.Data
{
    public interface IBuretteCounters : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
