/*
 * Lists the same four DDrive tests as DDriveTestList, in the same order, for use by the workflow
 * activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive.Workflow
{
    /// <summary>
    /// Defines the test to use.
    /// </summary>
    public class DDriveWorkflowTestList : ChecklistBaseTestList, IDDriveWorkflowTestList
    {
        #region Constructor

        public DDriveWorkflowTestList()
        {
            // These entries repeat those of DDriveTestList rather than sharing them, so a change
            // to one list does not reach the other. CreateOptions is called once per item.
            TestList = new[]
            {
                new ChecklistTestItem(testId: "1", testInfo: AquariusTest.MovePiston, testIdString: "A)", itemOptions: CreateOptions()),
                new ChecklistTestItem(testId: "2", testInfo: AquariusTest.PistonForce, testIdString: "B)", itemOptions: CreateOptions()),
                new ChecklistTestItem(testId: "3", testInfo: AquariusTest.BuretteRfid, testIdString: "C)", itemOptions: CreateOptions()),
                new ChecklistTestItem(testId: "4", testInfo: AquariusTest.PistonStroke, testIdString: "D)", itemOptions: CreateOptions())
            };
        }

        #endregion Constructor

        /// <summary>
        /// Same fixed title as the non-workflow list.
        /// </summary>
        public string Title => AquariusText.PerformTest;
    }
}
