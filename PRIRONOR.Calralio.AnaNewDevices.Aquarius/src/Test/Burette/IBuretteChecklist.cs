/*
 * An empty extension of IChecklistItems that gives the burette checklist its own type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette
{
    public interface IBuretteChecklist : PRIRONOR.Calralio.Activity.MultipleChecklist.IChecklistItems
    {
    }
}
