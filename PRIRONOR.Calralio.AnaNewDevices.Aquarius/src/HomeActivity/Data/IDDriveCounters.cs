/*
 * Adds no members; StatusAndStatistics reads its DeviceProperties first, before the burette and
 * dPump counters.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity.Data
{
    public interface IDDriveCounters : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
