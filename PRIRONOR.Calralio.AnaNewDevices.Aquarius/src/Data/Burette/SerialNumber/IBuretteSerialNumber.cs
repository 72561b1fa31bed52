/*
 * No members; the burette serial-number activity takes this as its property list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SerialNumber
{
    public interface IBuretteSerialNumber : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
