/*
 * Defines the burette checklist shown to the user. It has two items, the RFID check and rinsing,
 * labelled A) and B), under a shared Perform Test title.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette
{
    public class BuretteTestList : ChecklistBaseTestList, IBuretteTestList

    {
        public string Title => AquariusText.PerformTest;

        public BuretteTestList()
        {
            // Each item gets its own option set from CreateOptions; both items pass false for the
            // two flags.
            this.TestList = new ChecklistTestItem[]
            {
                new ChecklistTestItem("1", AquariusTest.BuretteRfid, "A)", this.CreateOptions(), false, false),
                new ChecklistTestItem("2", AquariusTest.RinseBurette, "B)", this.CreateOptions(), false, false)
            };
        }
    }
}
