/*
 * Adds no members to ITestList, naming the DDrive calibration list type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive
{
    public interface IDDriveCalibrationList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
