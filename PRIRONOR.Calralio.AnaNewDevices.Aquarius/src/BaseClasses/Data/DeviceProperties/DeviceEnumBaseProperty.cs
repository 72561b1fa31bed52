using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties
{
    /// <summary>
    /// Base class for device properties that are a enumeration.
    /// </summary>
    public abstract class DeviceEnumBaseProperty : DeviceStringBaseProperty
    {
        /// <summary>
        /// The currently selected device property value.
        /// </summary>
        private Enum _newSelectedValue;

        /// <summary>
        /// The list of all enumeration values
        /// </summary>
        public abstract ObservableCollection<Enum> EnumList { get; }
        /// <summary>
        /// Updates the new selected value.
        /// </summary>
        /// <param name="stringValue">The new value.</param>
        public abstract void UpdateNewSelectedValue(string stringValue);

        /// <summary>
        /// Gets or sets the new selected value.
        /// </summary>
        /// <value>
        /// The currently selected device property value.
        /// </value>
        public Enum NewSelectedValue
        {
            get
            {
                return _newSelectedValue;
            }
            set
            {
                CheckEnumValue(value);
                // The field is set in the constructor, so Equals is not called on null unless a
                // derived class passes a null default.
                if (_newSelectedValue.Equals(value))
                {
                    return;
                }

                _newSelectedValue = value;
                // Setting NewValue runs CheckValue and UpdateNewSelectedValue, which keeps the
                // enum and its display string in step.
                NewValue = AquariusTableHelper.GetEnumStringName(value);

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The newly selected value.
        /// </summary>
        public override string NewValue
        {
            get
            {
                return base.NewValue;
            }
            set
            {
                // The string is validated before the selected enum is updated, so invalid text
                // leaves both values as they were.
                CheckValue(value);
                UpdateNewSelectedValue(value);
                base.NewValue = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceEnumBaseProperty" /> class.
        /// </summary>
        /// <param name="propertyNameKey">name of the property found in the tables</param>
        /// <param name="enumDefaultSelectedValue">Default value.</param>
        protected DeviceEnumBaseProperty(string propertyNameKey, Enum enumDefaultSelectedValue)
            : base(propertyNameKey, AquariusTableHelper.GetEnumStringName(enumDefaultSelectedValue))
        {
            _newSelectedValue = enumDefaultSelectedValue;
        }

        /// <summary>
        /// Updates the default value.
        /// </summary>
        /// <param name="enumDefaultSelectedValue">The enum default selected value.</param>
        public void UpdateDefaultValue(Enum enumDefaultSelectedValue)
        {
            SetDefaultValue(AquariusTableHelper.GetEnumStringName(enumDefaultSelectedValue));
        }

        /// <summary>
        /// Reverts to current value.
        /// </summary>
        public override void  Reset()
        {
            base.Reset();
            // After the base revert, the enum selection is re-synced from the reverted string.
            UpdateNewSelectedValue(NewValue);
        }

        /// <summary>
        /// Check whether the input enum value is valid
        /// </summary>
        /// <param name="value"></param>
        protected virtual void CheckEnumValue(Enum value)
        { 
        }

        /// <summary>
        /// return an enum value corresponding to a display name string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="displayName"></param>
        /// <returns></returns>
        protected T GetEnumFromDisplayName<T>(string displayName)
        {
            if (!typeof(T).IsEnum)
            {
                throw new Exception($"Not enum.");
            }

            // The lookup matches on the display name, not the enum member name, so a display
            // string that appears for no value throws.
            foreach (T enumValue in Enum.GetValues(typeof(T)).Cast<T>())
            {
                if (enumValue is Enum enumObject && AquariusTableHelper.GetEnumStringName(enumObject) == displayName)
                {
                    return enumValue;
                }                
            }

            throw new Exception($"Cannot find value.");
        }
    }
}
