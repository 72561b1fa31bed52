/*
 * Marker test list base for the DSens adjustment, adding nothing to ITestList.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DSensor
{
    public interface IDSensorAdjustmentBaseList : ITestList
    {
    }
}
