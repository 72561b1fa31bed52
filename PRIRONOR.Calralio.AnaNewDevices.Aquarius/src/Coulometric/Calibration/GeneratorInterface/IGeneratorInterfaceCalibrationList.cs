/*
 * Adds no members to ITestList, naming the generator interface calibration list type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface
{
    public interface IGeneratorInterfaceCalibrationList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
