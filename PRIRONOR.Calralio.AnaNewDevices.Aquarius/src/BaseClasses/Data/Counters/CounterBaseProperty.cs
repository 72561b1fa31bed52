using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using System;
using System.Text.RegularExpressions;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters
{
    /// <summary>
    /// Base class for counter based modify mutiple data properties.
    /// </summary>
    public abstract class CounterBaseProperty : DeviceBaseProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CounterBaseProperty"/> class.
        /// </summary>
        /// <param name="propertyNameKey">Key used to look up name of property in table files.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="currentValue">Current value.</param>
        /// <param name="propertyType">the expected property type.</param>
        protected CounterBaseProperty(string propertyNameKey, string defaultValue, string currentValue, Type propertyType)
            : base(propertyNameKey, defaultValue, currentValue, propertyType)
        {
        }

            /// <summary>
            /// Initializes a new instance of the <see cref="CounterBaseProperty"/> class.
            /// </summary>
            /// <param name="propertyNameKey">Key used to look up name of property in table files.</param>
            /// <param name="propertyType">the expected property type.</param>
            protected CounterBaseProperty(string propertyNameKey, Type propertyType)
            : base(propertyNameKey, "0", "0", propertyType)
        {
        }

        /// <summary>
        /// Determines whether the supplied value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        protected override void CheckValue(string value)
        {
            // An empty counter is rejected, so a counter value is cleared by entering 0.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(Text.ArgumentExceptionEmptyFieldNotAllowed);
            }

            // Only digits are allowed, so signs, decimal points and spaces are all rejected.
            // Example: "-1" and "1.5" fail.
            var regEx = new Regex("^$|^[0-9]+$", RegexOptions.IgnoreCase);
            if (!regEx.IsMatch(value))
            {
                throw new ArgumentException(AquariusText.OnlyNumbersAllowed);
            }
        }
    }
}
