/*
 * All module lists of the system, with flags for errors, for a module not in the system and for
 * one not in Dsm.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data
{
    public interface IAquariusDevices : INotifyPropertyChanged
    {
        IEnumerable<IModuleList> Modules { get; }
        bool HasErrors { get; }
        bool ModuleNotInSystem { get; }
        bool ModuleNotInDsm { get; }
    }
}
