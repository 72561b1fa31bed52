/*
 * Device property for choosing the mainboard model as an AquariusModel value. The selectable
 * values are EvaV1 and EvaV3. A selection made by display name becomes NewSelectedValue. A display
 * name that cannot be parsed becomes AquariusModel.None instead of an error. Before a value is
 * accepted, CheckEnumValue turns it into its string name and passes it to the validation delegate
 * given at construction, which can reject it by throwing.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Packaging;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class MainboardModelTypeDeviceProperty : DeviceProperties.DeviceEnumBaseProperty
    {
        #region EnumList
        ObservableCollection<Enum> _aquariusModelList
        {
            get
            {
                // A new collection is built on each read, so changes made to a returned list do
                // not persist.
                return new ObservableCollection<Enum>()
                {
                    AquariusModel.EvaV1,
                    AquariusModel.EvaV3
                };
            }
        }
        public override ObservableCollection<Enum> EnumList
        {
            get
            {
                return _aquariusModelList;
            }
        }

        #endregion

        /// <summary>
        /// Delegate called with the chosen model's string name; an exception from it rejects the
        /// value.
        /// </summary>
        public BoardExchangeBaseProperty.ValidateNewValueMethod ValidateNewValue { get; }

        public MainboardModelTypeDeviceProperty(string propertyName, AquariusModel defaultValue, BoardExchangeBaseProperty.ValidateNewValueMethod validateNewValueMethod) : base(propertyName, defaultValue)
        {
            this.ValidateNewValue = validateNewValueMethod;
        }


        public AquariusModel GetEnumFromString(string displayName)
        {
            return GetEnumFromDisplayName<AquariusModel>(displayName);
        }

        public override void UpdateNewSelectedValue(string stringValue)
        {
            try
            {
                AquariusModel enumValue = AquariusModel.None;
                try
                {
                    // If the display name does not map to a model, the exception is swallowed and
                    // enumValue stays None, so None is stored.
                    enumValue = GetEnumFromDisplayName<AquariusModel>(stringValue);
                }
                catch { }
                NewSelectedValue = enumValue;
            }
            catch { }
        }


        protected override void CheckEnumValue(Enum value)
        {
            var valueString = PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators.AquariusTableHelper.GetEnumStringName(value);
            ValidateNewValue(valueString);
        }

        public override void UpdateCurrentAndDefaultValue(string value)
        {
            CurrentValue = value;
        }
    }
}
