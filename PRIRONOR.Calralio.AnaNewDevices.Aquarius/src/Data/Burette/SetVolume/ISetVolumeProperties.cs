/*
 * No members; a distinct device-properties type for burette volume settings.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetVolume
{
    public interface ISetVolumeProperties : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
