/*
 * Adds no members to ITestList, naming the generator electrode test list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.GeneratorElectrode
{
    public interface IGeneratorElectrodeTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
