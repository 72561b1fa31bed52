/*
 * System overview for a single-module functional test, exposing the selected module type, a
 * terminal module and the list of module types. All three are read-only here, and changes are
 * signalled through INotifyPropertyChanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules.Data
{
    public interface ISingleFunctionalTestSystemOverview : ISystemBaseOverview, IUniqueExtension, System.ComponentModel.INotifyPropertyChanged
    {
        ModuleType SelectedModuleType { get; }

        IAquariusModule TerminalModule { get; }

        System.Collections.Generic.IEnumerable<ModuleType> ModuleTypeList { get; }
    }
}
