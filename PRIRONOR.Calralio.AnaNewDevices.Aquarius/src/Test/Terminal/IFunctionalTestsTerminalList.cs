/*
 * An empty extension of the same-named base interface; both TerminalTestActivity classes take it
 * as their checklist.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Terminal
{
    public interface IFunctionalTestsTerminalList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Terminal.IFunctionalTestsTerminalList
    {
    }
}
