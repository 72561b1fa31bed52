/*
 * An empty extension of IMultipleBaseChecklist that gives the dPump test list its own type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump
{
    public interface IFunctionalTestDPumpList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
