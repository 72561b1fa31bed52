/*
 * Defines the three-step burette calibration checklist at 10, 50 and 100 percent. The constructor
 * builds the items from the same three test-type properties the class exposes, so code that reads
 * TenPercentTestType and the others gets the test types placed in TestList.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public class BuretteCalibrationList : ChecklistBaseCalibrationList, IBuretteCalibrationList
    {
        /// <summary>
        /// Returns an empty string, so this list supplies no title text.
        /// </summary>
        public string Title => string.Empty;
        public BaseClasses.Data.AquariusTest TenPercentTestType => BaseClasses.Data.AquariusTest.CalibrateBurette10Percent;
        public BaseClasses.Data.AquariusTest FiftyPercentTestType => BaseClasses.Data.AquariusTest.CalibrateBurette50Percent;
        public BaseClasses.Data.AquariusTest OneHundredPercentTestType => BaseClasses.Data.AquariusTest.CalibrateBurette100Percent;

        public BuretteCalibrationList()
        {
            // Each item gets an id string, its test type, a letter label and its own options
            // object from CreateOptions. The three items differ only in those first three values;
            // the fifth argument is false and the sixth true for all of them.
            TestList = new[]
            {
                // 10% calibration
                new ChecklistTestItem(
                    "1",
                    TenPercentTestType,
                    "A)",
                    CreateOptions(),
                    false,
                    true,
                    null),

                // 50% calibration
                new ChecklistTestItem(
                    "2",
                    FiftyPercentTestType,
                    "B)",
                    CreateOptions(),
                    false,
                    true,
                    null),

                // 100% calibration
                new ChecklistTestItem(
                    "3",
                    OneHundredPercentTestType,
                    "C)",
                    CreateOptions(),
                    false,
                    true,
                    null),
            };
        }
    }
}
