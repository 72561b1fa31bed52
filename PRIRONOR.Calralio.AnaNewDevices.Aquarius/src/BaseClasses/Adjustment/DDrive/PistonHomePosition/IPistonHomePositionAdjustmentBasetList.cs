/*
 * Marker test list base for piston home position adjustments, adding nothing to ITestList.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DDrive.PistonHomePosition
{
    public interface IPistonHomePositionAdjustmentBasetList : ITestList
    {
    }
}
