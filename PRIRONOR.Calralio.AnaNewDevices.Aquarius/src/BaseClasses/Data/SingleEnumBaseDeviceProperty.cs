/*
 * Enum-valued device property that lets the user pick one enum value for a device property. The
 * choices come from the wrapped DeviceEnumBaseProperty's EnumList. The picked value lives in
 * NewSelectedValue, which the view can set directly or through UpdateNewSelectedValueCommand with
 * the enum as parameter. HasUnsavedData compares that pick with the property's default value.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data
{
    public abstract class SingleEnumBaseDeviceProperty : SingleStringBaseDeviceProperty
    {
        /// <summary>
        /// Gets the list of enum values of the property.
        /// </summary>
        public ObservableCollection<Enum> EnumList => ((DeviceEnumBaseProperty)Property).EnumList;
        public DelegateCommand<Enum> UpdateNewSelectedValueCommand { get; }

        /// <summary>
        /// Checks if the user input value is not the same of the default value.
        /// </summary>
        public override bool HasUnsavedData => AquariusTableHelper.GetEnumStringName(NewSelectedValue) != Property.DefaultValue;


        public Enum NewSelectedValue
        {
            get => GetProperty<Enum>();

            set
            {
                // SetProperty stores the value in the registered property store, and the following
                // explicit notification updates bindings to NewSelectedValue.
                SetProperty(value);
                RaisePropertyChanged(nameof(NewSelectedValue));
            }
        }

        public SingleEnumBaseDeviceProperty(DeviceEnumBaseProperty property,
                                   string propertyAddress, GetModulePropertyAddressMethod propertyAddressMethod = null,
                                   int moduleNumber = 1)
            : base(property, propertyAddress, propertyAddressMethod, moduleNumber)
        {
            RegisterProperty<string> (property, nameof(NewSelectedValue));
            // The command only forwards its parameter to the NewSelectedValue setter.
            UpdateNewSelectedValueCommand = new DelegateCommand<Enum>(UpdateNewSelectedValue);
        }

        private void UpdateNewSelectedValue(Enum value)
        {
            NewSelectedValue = value;
        }
    }
}
