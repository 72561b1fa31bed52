/*
 * Marker test list interface used to inject the piston home position DDrive checklist tests.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonHomePosition
{
    public interface IDDriveAdjustmentList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DDrive.PistonHomePosition.IPistonHomePositionAdjustmentBasetList
    {
    }
}
