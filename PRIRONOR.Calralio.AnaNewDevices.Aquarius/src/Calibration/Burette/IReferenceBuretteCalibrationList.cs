/*
 * Adds no members to ITestList, naming the reference burette calibration list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public interface IReferenceBuretteCalibrationList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
