/*
 * Wraps a DeviceBaseProperty as a bindable string property tied to a device address. It also
 * tracks a module number, a Selected flag and a Read flag. When a per-module address delegate is
 * given, the address is derived from ModuleNumber in the constructor and again in
 * UpdateModuleNumber. UpdateCurrentValueFromDevice turns a raw device value into text according to
 * the wrapped property's type and stores it as both the current and the default value.
 */
using System;
using System.Globalization;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data
{
    public class SingleStringBaseDeviceProperty : SingleStringBaseProperty
    { 
        public string PropertyAddress { get; private set; }
        /// <summary>
        /// Gets the property type.
        /// </summary>
        public Type PropertyType { get; }

        public string PropertyNameKey => DeviceProperty.PropertyNameKey;

        public DeviceBaseProperty DeviceProperty { get; }

        public GetModulePropertyAddressMethod PropertyAddressMethod { get; }
        // gets the address of a property, used when a device has several modules and each module has the same property.
        public delegate string GetModulePropertyAddressMethod(int moduleNumber);
        public bool IsReadOnly => DeviceProperty.IsReadOnly;
        public int ModuleNumber { get; private set; }

        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                RaisePropertyChanged(nameof(Selected));
            }
        }

        private bool _read;
        public bool Read
        {
            get => _read;
            set
            {
                _read = value;
                RaisePropertyChanged(nameof(Read));
            }
        }



        /// <summary>
        /// The propertyAddress argument is kept only when no delegate is passed. Otherwise it is
        /// replaced by the delegate's result for moduleNumber, which defaults to 1.
        /// </summary>
        public SingleStringBaseDeviceProperty(DeviceBaseProperty property,
            string propertyAddress, GetModulePropertyAddressMethod propertyAddressMethod=null, int moduleNumber=1)
            : base(property)
        {
            PropertyAddress = propertyAddress;
            PropertyType = property.PropertyType;
            DeviceProperty = property;
            PropertyAddressMethod = propertyAddressMethod;
            ModuleNumber = moduleNumber;

            if (propertyAddressMethod != null)
                PropertyAddress = propertyAddressMethod(ModuleNumber);
        }

        /// <summary>
        /// Only int, double, string, DateTime and bool are converted. For any other type an empty
        /// string is passed on. The direct casts throw InvalidCastException if the boxed value has
        /// a different runtime type. For example, a double 3.5 yields "3,5" under a culture that
        /// uses a decimal comma.
        /// </summary>
        public virtual void UpdateCurrentValueFromDevice(object valueFromDevice)
        {
            var stringValue = string.Empty;
            if (DeviceProperty.PropertyType == typeof(int))
            {
                var value = (int)valueFromDevice;
                stringValue = value.ToString();
            }
            else if (DeviceProperty.PropertyType == typeof(double))
            {
                var value = (double)valueFromDevice;
                stringValue = value.ToString(CultureInfo.CurrentCulture);
            }
            else if (DeviceProperty.PropertyType == typeof(string))
            {
                var value = (string)valueFromDevice;
                stringValue = value;
            }
            else if (DeviceProperty.PropertyType == typeof(DateTime))
            {
                var value = Convert.ToDateTime(valueFromDevice);
                // Convert.ToDateTime also accepts convertible inputs such as strings, and
                // ToShortDateString formats the date with the current culture's short date
                // pattern.
                stringValue = value.ToShortDateString().ToString(CultureInfo.InvariantCulture);
            }
            else if (DeviceProperty.PropertyType == typeof(bool))
            {
                var value = (bool)valueFromDevice;
                stringValue = value.ToString();
            }

            DeviceProperty.UpdateCurrentAndDefaultValue(stringValue);
        }

        /// <summary>
        /// The delegate is reapplied so that PropertyAddress follows the new module. Without a
        /// delegate only ModuleNumber changes.
        /// </summary>
        public virtual void UpdateModuleNumber(int value)
        {
            ModuleNumber = value;
            if (PropertyAddressMethod != null)
                PropertyAddress = PropertyAddressMethod(ModuleNumber);
        }
    }
}
