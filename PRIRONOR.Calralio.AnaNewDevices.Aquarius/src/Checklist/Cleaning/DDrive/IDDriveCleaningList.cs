/*
 * Adds no members to IMultipleBaseChecklist, naming the DDrive cleaning list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DDrive
{
    public interface IDDriveCleaningList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
