/*
 * Defines the workflow burette checklist: the same two items as the plain burette list, the RFID
 * check and rinsing labelled A) and B). Each item gets its own options from CreateOptions, and
 * both flags are false.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette.Workflow
{
    public class BuretteWorkflowTestList : ChecklistBaseTestList, IBuretteWorkflowTestList
    {
        public string Title => AquariusText.PerformTest;

        public BuretteWorkflowTestList()
        {
            this.TestList = new ChecklistTestItem[]
            {
                new ChecklistTestItem("1", AquariusTest.BuretteRfid, "A)", this.CreateOptions(), false, false),
                new ChecklistTestItem("2", AquariusTest.RinseBurette, "B)", this.CreateOptions(), false, false)
            };
        }
    }
}
