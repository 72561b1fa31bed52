/*
 * Base for a named group of device properties: the group reports unsaved data or errors when any
 * item does, so an empty group reports neither.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData
{
    public abstract class DevicePropertiesBaseList : ObservableObject, IDevicePropertiesBaseList
    {
        #region Abstract Properties

        public abstract IReadOnlyList<SingleStringBaseDeviceProperty> List { get; }

        #endregion Abstract Properties

        #region Properties

        public bool HasUnsavedData => List.Any(x => x.HasUnsavedData);

        public bool HasErrors => List.Any(x => x.HasErrors);

        /// <summary>
        /// The title defaults to the counters text resource, and callers may overwrite it.
        /// </summary>
        public string Name { get; set; } = AquariusText.CountersTitle;

        public string NameKey { get; set; } = string.Empty;

        #endregion Properties
    }
}
