/*
 * Adds no members to IMultipleBaseChecklist, naming the DPump visual checks list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DPump
{
    public interface IDPumpVisualChecksList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
