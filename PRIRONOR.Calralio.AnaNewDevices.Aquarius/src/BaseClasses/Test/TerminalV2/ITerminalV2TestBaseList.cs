/*
 * Adds no members to ITestList, giving TerminalV2 tests a separate type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.TerminalV2
{
    public interface ITerminalV2TestBaseList : ITestList
    {
    }
}
