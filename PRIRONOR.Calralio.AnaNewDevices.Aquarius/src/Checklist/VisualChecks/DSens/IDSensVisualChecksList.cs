/*
 * Adds no members to IMultipleBaseChecklist, naming the DSens visual checks list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DSens
{
    public interface IDSensVisualChecksList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
