/*
 * Marker property list type that injects the piston force adjustment's properties.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonForce
{
    public interface IPistonForceAdjustmentProperties : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.IDeviceProperties
    {
    }
}
