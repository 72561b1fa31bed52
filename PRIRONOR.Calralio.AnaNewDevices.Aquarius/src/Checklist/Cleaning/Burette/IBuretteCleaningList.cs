/*
 * Adds no members to IMultipleBaseChecklist, naming the burette cleaning list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.Burette
{
    public interface IBuretteCleaningList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
