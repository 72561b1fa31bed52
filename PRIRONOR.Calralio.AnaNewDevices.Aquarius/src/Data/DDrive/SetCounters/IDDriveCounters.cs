/*
 * No members; the drive set-counters activity takes this as its counter list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SetCounters
{
    public interface IDDriveCounters : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
