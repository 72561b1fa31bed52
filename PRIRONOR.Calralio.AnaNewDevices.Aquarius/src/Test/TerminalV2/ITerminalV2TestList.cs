/*
 * Empty interface that gives the terminal V2 test base list its own type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.TerminalV2
{
    public interface ITerminalV2TestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.TerminalV2.ITerminalV2TestBaseList
    {
    }
}
