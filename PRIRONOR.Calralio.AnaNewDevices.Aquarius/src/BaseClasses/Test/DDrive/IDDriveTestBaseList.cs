/*
 * Adds no members to ITestList, giving DDrive tests a separate type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DDrive
{
    public interface IDDriveTestBaseList : ITestList
    {
    }
}
