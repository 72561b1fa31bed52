/*
 * Adds no members to IMultipleBaseChecklist, naming the DDrive visual checks list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DDrive
{
    public interface IDDriveVisualChecksList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
