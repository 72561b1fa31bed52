/*
 * Adds no members to IMultipleBaseChecklist, naming the main device cleaning list.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.MainDevice
{
    public interface IMainDeviceCleaningList : PRIRONOR.Calralio.Activity.MultipleChecklist.IMultipleBaseChecklist
    {
    }
}
