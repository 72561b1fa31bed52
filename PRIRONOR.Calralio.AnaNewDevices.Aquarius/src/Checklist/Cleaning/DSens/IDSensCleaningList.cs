/*
 * Adds no members to IMultipleBaseChecklist, naming the DSens cleaning list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DSens
{
    public interface IDSensCleaningList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
