/*
 * No members; a distinct device-properties type for main device counters.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
    public interface IMainDeviceCounters : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
