/*
 * Adds no members to ITestList, naming the DSens calibration list type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens
{
    public interface IDSensCalibrationList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
