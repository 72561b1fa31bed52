/*
 * No members; the pump serial-number activity takes this as its property list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SerialNumber
{
    public interface IDPumpSerialNumber : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
