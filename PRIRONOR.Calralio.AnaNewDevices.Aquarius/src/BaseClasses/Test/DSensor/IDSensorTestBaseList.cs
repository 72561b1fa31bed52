/*
 * Adds no members to ITestList, giving DSensor tests a separate type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor
{
    public interface IDSensorTestBaseList : ITestList
    {
    }
}
