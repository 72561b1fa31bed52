/*
 * Adds no members to ITestList, naming the burette calibration list type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public interface IBuretteCalibrationList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
