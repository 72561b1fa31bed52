/*
 * Adds no members to IMultipleBaseChecklist, naming the terminal functional tests list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Terminal
{
    public interface IFunctionalTestsTerminalList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
