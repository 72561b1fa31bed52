/*
 * Defines the dSens calibration checklist as a single item with id "1", test CalibrateDSens, label
 * "A)" and options from the inherited CreateOptions; its Title is an empty string.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens
{
    public class DSensCalibrationList : ChecklistBaseCalibrationList, IDSensCalibrationList
    {
        public string Title => string.Empty;

        public DSensCalibrationList()
        {
            TestList = new ChecklistTestItem[]
            {
                new ChecklistTestItem("1", AquariusTest.CalibrateDSens, "A)", CreateOptions())
            };
        }
    }
}
