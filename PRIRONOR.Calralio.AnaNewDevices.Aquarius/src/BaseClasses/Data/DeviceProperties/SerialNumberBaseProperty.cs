using PRIRONOR.Calralio.Balance.Properties;
using System;
using System.Text.RegularExpressions;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties
{
    /// <summary>
    /// Base device property class for serial number.
    /// </summary>
    public abstract class SerialNumberBaseProperty : DeviceBaseProperty
    {
        /// <summary>
        /// Checks the length of the character.
        /// </summary>
        /// <param name="value">The value.</param>
        protected abstract void CheckCharacterLength(string value);

            /// <summary>
            /// Initializes a new instance of the <see cref="SerialNumberBaseProperty"/> class.
            /// </summary>
            /// <param name="propertyName">Name of the property.</param>
            /// <param name="defaultValue">Default value.</param>
            /// <param name="currentValue">Current value.</param>
            protected SerialNumberBaseProperty(string propertyName, string defaultValue, string currentValue)
            : base(propertyName, defaultValue, currentValue, typeof(string))
        {
        }

        /// <summary>
        /// Determines whether the supplied value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <exception cref="System.ArgumentException">Value cannot be null.</exception>
        protected override void CheckValue(string value)
        {
            // Null and empty input are rejected here, so the "^$" branch of the regex below never
            // allows an empty value.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(Text.ArgumentExceptionEmptyFieldNotAllowed);
            }

            // The length check runs before the character check, so a value that is too long
            // reports the length message first.
            CheckCharacterLength(value);

            // Letters are matched without regard to case, plus digits, underscore and hyphen.
            // Example: "ab-12_X" passes and "AB 12" fails.
            var regEx = new Regex("^$|^[A-Z0-9_-]+$", RegexOptions.IgnoreCase);
            if (!regEx.IsMatch(value))
            {
                throw new ArgumentException(Text.OnlyLettersAndNumbersPlus);
            }
        }
    }
}
