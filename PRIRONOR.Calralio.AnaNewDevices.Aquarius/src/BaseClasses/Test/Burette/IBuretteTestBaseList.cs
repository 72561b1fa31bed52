/*
 * Adds no members to ITestList, giving burette tests their own type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette
{
    public interface IBuretteTestBaseList : ITestList
    {
    }
}
