/*
 * Shared shape for named lists of string device properties: read-only items, a settable Name and
 * NameKey, and unsaved-data and error flags.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData
{
    public interface IDevicePropertiesBaseList : INotifyPropertyChanged, IUniqueExtension
    {
        IReadOnlyList<SingleStringBaseDeviceProperty> List { get; }
        string Name { get; set; }
        string NameKey { get; set; }
        bool HasUnsavedData { get; }
        bool HasErrors { get; }
    }
}
