/*
 * Marker test list type injected into the DDrive checklist adjustment activity.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive
{
    public interface IDDriveAdjustmentList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
