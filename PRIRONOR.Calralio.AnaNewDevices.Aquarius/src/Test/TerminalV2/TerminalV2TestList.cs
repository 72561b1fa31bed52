/*
 * Defines the Terminal V2 checklist: a single item labelled A), with options from CreateOptions
 * and both flags false, under the Perform Test title.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.TerminalV2
{
    public class TerminalV2TestList : ChecklistBaseTestList, ITerminalV2TestList
    {
        public string Title => AquariusText.PerformTest;

        public TerminalV2TestList()
        {
            this.TestList = new ChecklistTestItem[]
            {
                new ChecklistTestItem("1", AquariusTest.TerminalV2, "A)", this.CreateOptions(), false, false)
            };
        }
    }
}
