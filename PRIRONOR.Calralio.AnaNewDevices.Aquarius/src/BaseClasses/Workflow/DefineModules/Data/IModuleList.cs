/*
 * Groups the modules of one ModuleType under a name, with flags for multiple selection, mandatory
 * status, item errors and present items. IsVisible is its only settable member and VerifyErrors
 * its only method.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using System.Collections.Generic;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data
{
    public interface IModuleList : INotifyPropertyChanged
    {
        ModuleType ModuleType { get; }
        IEnumerable<IAquariusModule> Items { get; }
        bool MultipleSelection { get; }
        bool IsMandatory { get; }
        string Name { get; }
        bool ItemsHaveErrors { get; }
        void VerifyErrors();
        string WorkFlowOptions { get; }
        bool IsVisible { get; set; }
        bool HasItems { get; }
    }
}
