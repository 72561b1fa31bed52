/*
 * Defines the two-item D-drive calibration checklist, one item per stroke length; the constructor
 * builds the items and stores them in TestList.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive
{
    public class DDriveCalibrationList : ChecklistBaseCalibrationList, IDDriveCalibrationList
    {
        /// <summary>
        /// Returns an empty string, so this list supplies no title text.
        /// </summary>
        public string Title => string.Empty;

        public DDriveCalibrationList()
        {
            // The two items differ in id, test type and label, and in the sixth argument, which is
            // true for the 6.5 mm item and false for the 4.0 mm one. Each item gets its own
            // CreateOptions result.
            TestList = new[]
            {
                // 6.5mm stroke length calibration
                new ChecklistTestItem(
                    "1",
                    BaseClasses.Data.AquariusTest.CalibrateDDrive65mm,
                    "A)",
                    CreateOptions(),
                    false,
                    true,
                    null),

                // 4.0mm stroke length calibration
                new ChecklistTestItem(
                    "2",
                    BaseClasses.Data.AquariusTest.CalibrateDDrive40mm,
                    "B)",
                    CreateOptions(),
                    false,
                    false,
                    null),
            };
        }
    }
}
