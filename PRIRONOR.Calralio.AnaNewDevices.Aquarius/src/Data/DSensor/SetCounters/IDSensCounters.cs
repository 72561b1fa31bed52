/*
 * No members; a distinct device-properties type for sensor counters.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DSensor.SetCounters
{
    public interface IDSensCounters : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
