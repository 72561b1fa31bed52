/*
 * Adds the owning module and a settable AllSelected flag to the shared property-list shape used
 * for counters.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters
{
    public interface IDevicePropertiesList : IDevicePropertiesBaseList, INotifyPropertyChanged, IUniqueExtension
    {
        IModuleData ModuleData { get; }
        bool AllSelected { get; set; }
    }
}
