/*
 * Adds no members to IMultipleBaseChecklist, naming the main device visual checks.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.MainDevice
{
    public interface IMainDeviceVisualChecksList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
