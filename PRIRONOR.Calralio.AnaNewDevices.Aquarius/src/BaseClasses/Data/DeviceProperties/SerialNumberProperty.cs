using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties
{
    /// <summary>
    /// Serial number device property class.
    /// </summary>
    public class SerialNumberProperty : SerialNumberBaseProperty
    {
        /// <summary>
        /// Maximum number of characters of a serial number.
        /// </summary>
        private const int SerialNumberMaxCharacters = 10;

        /// <summary>
        /// Minimum number of characters of a serial number.
        /// </summary>
        private const int MinSerialNumberCharacters = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialNumberProperty"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="currentValue">Current value.</param>       
        public SerialNumberProperty(string propertyName, string defaultValue, string currentValue)
            : base(propertyName, defaultValue, currentValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialNumberProperty"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public SerialNumberProperty(string propertyName)
            : base(propertyName, "", "")
        {
        }


        /// <summary>
        /// Checks the length of the character.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentException"></exception>
        protected override void CheckCharacterLength(string value)
        {
            // The accepted length is 1 to 10 characters. Example: "1234567890" passes and
            // "12345678901" fails. Empty input is already stopped by the base check.
            if (value.Length > SerialNumberMaxCharacters || value.Length < MinSerialNumberCharacters)
            {
                throw new ArgumentException(string.Format(AquariusText.MustBeXCharacters, MinSerialNumberCharacters, SerialNumberMaxCharacters));
            }
        }
    }
}
