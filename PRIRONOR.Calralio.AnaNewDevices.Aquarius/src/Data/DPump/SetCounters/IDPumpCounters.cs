/*
 * No members; the pump set-counters activity takes this as its counter list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SetCounters
{
    public interface IDPumpCounters : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
