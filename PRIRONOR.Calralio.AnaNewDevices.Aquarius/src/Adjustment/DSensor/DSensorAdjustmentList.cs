/*
 * Defines the checklist for the dSens adjustment: one item with id "1" and label "A)" for the
 * polarized sensor adjustment test, titled with the PerformAdjustment text.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DSensor
{
    public class DSensorAdjustmentList : ChecklistBaseTestList, IDSensorAdjustmentList
    {
        public string Title { get { return AquariusText.PerformAdjustment; } }

        public DSensorAdjustmentList()
        {
            // Set in the constructor, so every instance starts with exactly this single-item
            // array. CreateOptions is inherited from ChecklistBaseTestList.
            base.TestList = new ChecklistTestItem[] { new ChecklistTestItem("1", AquariusTest.PolarizedSensorAdjustment, "A)", CreateOptions()) };
        }
    }
}
