/*
 * Adds no members to ITestList, naming the burette ISO8655 calibration list type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette.BuretteISO8655
{
    public interface IBuretteISO8655CalibrationList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
