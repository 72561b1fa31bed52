/*
 * An empty extension of ITestList that gives the accessories test list its own type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Accessories
{
    public interface IAccessoriesTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest.ITestList
    {
    }
}
