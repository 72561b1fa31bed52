using System;
using System.ComponentModel;
using System.Globalization;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// Abstract Data Object.
    /// </summary>
    public abstract class StringBaseProperty : ObservableObject, IObservableDataProperty
    {
        /// <summary>
        /// Name of the Device Property.
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        public string PropertyName { get; }

        /// <summary>
        /// Current value (which the device has).
        /// </summary>
        /// <value>
        /// The current value.
        /// </value>
        public string CurrentValue { get; protected set; }

        /// <summary>
        /// Default Value of the Device Property.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public string DefaultValue { get; private set; }

        /// <summary>
        /// The _new value
        /// </summary>
        private string _newValue;

        /// <summary>
        /// Gets a value indicating whether [check value needed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [check value needed]; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool CheckValueNeeded => true;

        /// <summary>
        /// New value (value, which the device will get).
        /// </summary>
        /// <value>
        /// The string NewValue value.
        /// </value>
        public virtual string NewValue
        {
            get => _newValue;

            set
            {
                // A subclass can set CheckValueNeeded to false to accept any string; a check that
                // throws keeps the old value.
                if (CheckValueNeeded)
                {
                    CheckValue(value);
                }

                // An equal value raises no change notification.
                if (value != _newValue)
                {
                   
                        _newValue = value;
                        RaisePropertyChanged();
                    
                }
            }
        }

        /// <summary>
        /// Initiate a new Instance of the AbstractDataProperty.
        /// </summary>
        /// <param name="propertyName">Status Name of the Property</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="currentValue">The current value.</param>
        public StringBaseProperty(string propertyName, string defaultValue = "", string currentValue = "")
        {
            PropertyName = propertyName;
            DefaultValue = defaultValue;
            CurrentValue = currentValue;
            // Written to the field directly, so no CheckValue runs on the default.
            _newValue = defaultValue;
        }

        /// <summary>
        /// Checks the value.
        /// </summary>
        /// <param name="value">The value.</param>
        protected virtual void CheckValue(string value)
        {

        }

        /// <summary>
        /// Gets the get decimal value.
        /// </summary>
        /// <value>
        /// The get decimal value.
        /// </value>
        /// <exception cref="System.ArgumentException">
        /// EnterValue
        /// or
        /// {string.Format(Text.ArgumentExceptionMaxCharacters, 28)}
        /// To Many decimal places: {value}.
        /// </exception>
        protected virtual decimal GetDecimalValue(string value)
        {
            // Convert and check if string is empty
            if (string.IsNullOrEmpty(value))
            {
                // Show warning
                throw new ArgumentException(Text.ArgumentExceptionEmptyFieldNotAllowed);
            }

            // Convert and check if string is too long
            if (value.Length > 28)
            {
                // Show warning
                throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 28));
            }

            // Read from the current culture at each call, so the same text can parse differently
            // under another culture.
            string groupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // when group and decimal separator are equal, TryParse can't handle 1000, (only 1,000 or 1.000 are possible)
            if (groupSeparator == decimalSeparator)
            {
                // Example with "," used for both separators: "1,5" is accepted, but "1,000,5" has
                // three parts and is rejected.
                if (value.Split(new[] { decimalSeparator }, StringSplitOptions.None).Length > 2)
                {
                    throw new FormatException(Text.InputValueMustBeDecimal);
                }
            }

            // and therefore group separator is not allowed in such a setting excplicity
            if (groupSeparator != decimalSeparator && value.Contains(groupSeparator))
            {
                // With distinct separators any group separator is rejected. Example, en-US:
                // "1,000" fails and "1000" is needed.
                throw new FormatException(Text.InputValueMustBeDecimal);
            }

            decimal retVal;

            // NumberStyles.Number also allows a sign and leading or trailing white space.
            if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out retVal))
            {
                throw new FormatException(Text.InputValueMustBeDecimal);
            }

            return retVal;
        }

        /// <summary>
        /// Resets the value back to default one.
        /// </summary>
        public virtual void Reset()
        {
            // Writes the field directly, so no check runs and no PropertyChanged is raised;
            // callers must refresh their bindings themselves.
            _newValue = DefaultValue;
        }

        /// <summary>
        /// Sets the default value.
        /// </summary>
        /// <param name="value">The value.</param>
        protected void SetDefaultValue(string value)
        {
            DefaultValue = value;
            // A new default also replaces any pending new value.
            Reset();
        }
    }
}
