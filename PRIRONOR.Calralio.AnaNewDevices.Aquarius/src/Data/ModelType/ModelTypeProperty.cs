using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ModelType
{
    /// <summary>
    /// Model type choice limited to EvaV1 and EvaV3; a new value is accepted only if it equals the
    /// device's current value, or if the device reports no current value.
    /// </summary>
    public class ModelTypeProperty : EnumBaseProperty
    {
        /// <summary>
        /// Expression-bodied, so every read builds a new collection.
        /// </summary>
        private ObservableCollection<Enum> _aquariusModelList => new ObservableCollection<Enum>
        {
            AquariusModel.EvaV1,
            AquariusModel.EvaV3
        };

        public override ObservableCollection<Enum> EnumList => _aquariusModelList;

        public override string NewValue
        {
            get => base.NewValue;
            set
            {
                // Enum names such as "EvaV1" are mapped to their stored model strings before
                // checking; any other text is checked as given.
                var newValue = Enum.TryParse(value, out AquariusModel aquariusModel) ? AquariusConstants.AquariusModelType[aquariusModel] : value;
                CheckValue(newValue);
                base.NewValue = newValue;
            }
        }

        public ModelTypeProperty(string propertyName, AquariusModel defaultValue, string currentValue)
            : base(propertyName, defaultValue, true)
        {
            CurrentValue = currentValue;
        }

        public override void UpdateNewSelectedValue(string stringValue)
        {
            if (Enum.TryParse(stringValue, out AquariusModel aquariusModel))
            {
                NewSelectedValue = aquariusModel;
            }
        }

        /// <summary>
        /// Rejects any value that differs from a non-empty CurrentValue, so this property can only
        /// reload the value already on the device once one is set.
        /// </summary>
        protected override void CheckValue(string value)
        {
            if (!string.IsNullOrEmpty(CurrentValue) && value != CurrentValue)
            {
                throw new ArgumentException(AquariusText.LoadingThisTypeNotAllowed);
            }
        }
    }
}
