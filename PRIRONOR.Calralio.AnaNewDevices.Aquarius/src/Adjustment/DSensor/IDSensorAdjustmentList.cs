/*
 * Marker test list type narrowing the DSens adjustment base list for injection.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DSensor
{
    public interface IDSensorAdjustmentList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DSensor.IDSensorAdjustmentBaseList
    {
    }
}
