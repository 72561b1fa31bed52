/*
 * Defines the checklist for the piston home position adjustment: a title from the localized text
 * PerformAdjustment and one test item.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DDrive.PistonHomePosition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonHomePosition
{
    public class DDriveAdjustmentList : ChecklistBaseTestList, IDDriveAdjustmentList
    {
        public string Title => AquariusText.PerformAdjustment;
        public DDriveAdjustmentList()
        {
            // Exactly one item, with id "1" and label "A)", whose options come from CreateOptions.
            TestList = new[]
                {
                    new ChecklistTestItem("1", AquariusTest.PistonHomePositionAdjustment, "A)", CreateOptions(), false, true)
                };
    }
 }
}
