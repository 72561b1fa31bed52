/*
 * Defines the three-step reference burette calibration checklist at 10, 50 and 100 percent, built
 * from the three test-type properties it exposes. It has the same shape as BuretteCalibrationList,
 * but it uses the reference burette test types and passes false as the sixth item argument.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public class ReferenceBuretteCalibrationList : ChecklistBaseCalibrationList, IReferenceBuretteCalibrationList
    {
        /// <summary>
        /// Returns an empty string, so this list supplies no title text.
        /// </summary>
        public string Title => string.Empty;
        public BaseClasses.Data.AquariusTest TenPercentTestType => BaseClasses.Data.AquariusTest.CalibrateReferenceBurette10Percent;
        public BaseClasses.Data.AquariusTest FiftyPercentTestType => BaseClasses.Data.AquariusTest.CalibrateReferenceBurette50Percent;
        public BaseClasses.Data.AquariusTest OneHundredPercentTestType => BaseClasses.Data.AquariusTest.CalibrateReferenceBurette100Percent;

        public ReferenceBuretteCalibrationList()
        {
            // Items are labelled A) to C) with ids 1 to 3. Each gets its own options object from
            // CreateOptions, and both boolean arguments are false for all three.
            TestList = new[]
            {
                // 10% calibration
                new ChecklistTestItem(
                    "1",
                    TenPercentTestType,
                    "A)",
                    CreateOptions(),
                    false,
                    false,
                    null),

                // 50% calibration
                new ChecklistTestItem(
                    "2",
                    FiftyPercentTestType,
                    "B)",
                    CreateOptions(),
                    false,
                    false,
                    null),

                // 100% calibration
                new ChecklistTestItem(
                    "3",
                    OneHundredPercentTestType,
                    "C)",
                    CreateOptions(),
                    false,
                    false,
                    null),
            };
        }
    }
}
