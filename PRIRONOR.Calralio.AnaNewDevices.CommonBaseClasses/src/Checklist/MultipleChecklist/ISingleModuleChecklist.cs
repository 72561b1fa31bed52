/*
 * Single checklist contract that also exposes the module data it belongs to.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;


namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist
{
    public interface ISingleModuleChecklist : ISingleBaseChecklist
    {
        IModuleData ModuleData { get; }
    }
}
