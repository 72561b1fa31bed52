using System;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// Concrete Class of the AbstractSingleStringProperty.
    /// </summary>
    public abstract class SingleStringBaseProperty : ValidatableObservableObject, IValidatableDataProperty
    {
        /// <summary>
        /// The _property
        /// </summary>
        private readonly StringBaseProperty _property;

        public string PropertyName => _property.PropertyName;

        public string CurrentValue => _property.CurrentValue;

        public string DefaultValue => _property.DefaultValue;

        /// <summary>
        /// Compared with the default, not the current device value, so a value equal to the default
        /// counts as saved.
        /// </summary>
        public virtual bool HasUnsavedData => NewValue != _property.DefaultValue;

        public StringBaseProperty Property => _property;

        public string NewValue
        {
            get => GetProperty<string>();

            set
            {
                SetProperty(value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Creates a new instance of the AbstractSingleStringProperty.
        /// </summary>
        /// <param name="property">Status of the Property</param>
        public SingleStringBaseProperty(StringBaseProperty property)
        {
            // Every member reads through the wrapped property, so it must be given.
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            _property = property;

            // Links NewValue to the model's NewValue; assignments go through the model's
            // validation.
            RegisterProperty<string>(_property, nameof(NewValue));
        }

        /// <summary>
        /// Converts the Current Value (Seconds) to DDHHMMSS.
        /// </summary>
        /// <returns></returns>
        public string GetCurrentValueInSecondAsTimeStringDDHHMMSS()
        {
            return convertSecondsToDDHHMMSS(CurrentValue);
        }

        /// <summary>
        /// Converts the Default Value (Seconds) to DDHHMMSS.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultValueInSecondAsTimeStringDDHHMMSS()
        {
            return convertSecondsToDDHHMMSS(DefaultValue);
        }


        /// <summary>
        /// Conversion of time from seconds to DDHHMMSS.
        /// </summary>
        /// <param name="secondsString">SEcond to be converted.</param>
        /// <returns></returns>
        private string convertSecondsToDDHHMMSS(string secondsString)
        {
            try
            {
                int totalSeconds;
                // Text that does not parse falls through to the zero result below. Example: 90061
                // gives 1:1:1:1. Parts are not zero-padded, unlike the fallback.
                if (int.TryParse(secondsString, out totalSeconds))
                {
                    int dayValue = totalSeconds / 86400;
                    int hourValue = (totalSeconds % 86400) / 3600;
                    int minuteValue = (totalSeconds % 3600) / 60;
                    int secondValue = totalSeconds % 60;

                    return $"{dayValue}:{hourValue}:{minuteValue}:{secondValue}";
                }
                
            }
            catch (Exception)
            {
            }

            return "0:00:00:00";
        }

        public virtual void Reset()
        {
            _property.Reset();
            // The model is reset first so that the reloaded fields pick up the default.
            ResetToModelValues();
        }
    }
}
