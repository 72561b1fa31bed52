/*
 * No members; a distinct device-properties type for burette counters.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetCounters
{
    public interface IBuretteCounters : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
