/*
 * Adds no members to IMultipleBaseChecklist, naming the burette visual checks list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.Burette
{
    public interface IBuretteVisualChecksList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
