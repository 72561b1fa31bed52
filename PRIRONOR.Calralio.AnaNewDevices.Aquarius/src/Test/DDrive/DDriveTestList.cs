/*
 * Lists the four DDrive tests in run order; each one is answered through checklist options
 * supplied by the base class.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive
{
    /// <summary>
    /// Defines the test to use.
    /// </summary>
    public class DDriveTestList : ChecklistBaseTestList, IDDriveTestList
    {
        #region Constructor

        public DDriveTestList()
        {
            // testId runs "1" to "4" alongside the displayed labels "A)" to "D)". CreateOptions is
            // called once per item, so no two items share an options array.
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
        /// The title is fixed to the perform-test text.
        /// </summary>
        public string Title => AquariusText.PerformTest;
    }
}
