/*
 * Marker property list type taken by the spindle compensation adjustment activities.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation
{
    public interface ISpindleCompensationAdjustmentProperties : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
