/*
 * Adds no members to IMultipleBaseChecklist, naming the DPump cleaning list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DPump
{
    public interface IDPumpCleaningList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
