/*
 * No members; the drive serial-number activity takes this as its property list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SerialNumber
{
    public interface IDDriveSerialNumber : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
