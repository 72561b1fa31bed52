/*
 * An empty extension of IChecklistItems that gives the dDrive checklist its own type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive
{
    public interface IDDriveChecklist : PRIRONOR.Calralio.Activity.MultipleChecklist.IChecklistItems
    {
    }
}
