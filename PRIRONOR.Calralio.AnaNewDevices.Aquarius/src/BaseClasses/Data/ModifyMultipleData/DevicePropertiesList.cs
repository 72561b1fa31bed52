/*
 * Builds an editable property list for one module by copying each given property into a new object
 * bound to the module number. It then listens to every copy, so that a change on any item is
 * raised again as a change of the list. The selection of all items is read and written through one
 * flag.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData
{
    public class DevicePropertiesList : DevicePropertiesBaseList, IDevicePropertiesList
    {
        #region Fields

        private readonly List<SingleStringBaseDeviceProperty> _propertiesList;

        #endregion Fields

        #region Properties override

        public override IReadOnlyList<SingleStringBaseDeviceProperty> List => _propertiesList;


        #endregion Properties override

        #region Properties

        public IModuleData ModuleData { get; }

        #endregion Properties

        /// <summary>
        /// An item counts as a choice only if it is a SingleEnumDeviceProperty, and its
        /// DeviceProperty must then be a DeviceEnumBaseProperty or the cast throws. Every other
        /// item becomes a plain string property. moduleData may stay null.
        /// </summary>
        public DevicePropertiesList(IReadOnlyList<SingleStringBaseDeviceProperty> list, int moduleNumber = 1, IModuleData moduleData = null)
        {
            List<SingleStringBaseDeviceProperty> propertiesList = new List<SingleStringBaseDeviceProperty>();
            foreach (var item in list)
            {
                if (item is SingleEnumDeviceProperty)
                {
                    propertiesList.Add(new SingleEnumDeviceProperty((DeviceEnumBaseProperty)item.DeviceProperty,
                        item.PropertyAddress, item.PropertyAddressMethod, moduleNumber));
                }
                else
                {
                    propertiesList.Add(new SingleStringDeviceProperty(item.DeviceProperty,
                        item.PropertyAddress, item.PropertyAddressMethod, moduleNumber));
                }
            }

            _propertiesList = propertiesList;

            ModuleData = moduleData;

            foreach (var item in _propertiesList)
            {
                item.PropertyChanged += Data_PropertyChanged;
            }
        }

        public bool AllSelected
        {
            // All returns true for an empty list, so an empty list reads as fully selected.
            get => List.All(counter => counter.Selected);
            set
            {
                foreach (var counter in List)
                {
                    counter.Selected = value;
                }
            }
        }

        void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Data_PropertyChanged));
        }

    }
}
