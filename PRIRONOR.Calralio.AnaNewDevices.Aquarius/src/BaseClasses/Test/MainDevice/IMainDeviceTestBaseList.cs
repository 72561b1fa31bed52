/*
 * Adds no members to ITestList, giving main device tests their type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice
{
    public interface IMainDeviceTestBaseList : ITestList
    {
    }
}
