/*
 * Adds no members to ITestList, naming the generator interface adjustment list type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Adjustment.GeneratorInterface
{
    public interface IGeneratorInterfaceAdjustmentList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
