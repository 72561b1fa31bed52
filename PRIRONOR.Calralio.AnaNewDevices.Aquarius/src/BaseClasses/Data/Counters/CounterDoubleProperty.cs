using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters
{
    /// <summary>
    /// Counter double (or decimal) based BaseModifyMultipleDataProperty.
    /// </summary>
    public class CounterDoubleProperty : CounterBaseProperty
    {
        /// <summary>
        /// Gets the value used to validate max decimal places.
        /// </summary>
        /// <value>
        /// The maximum decimals.
        /// </value>
        private static int MaxDecimals => 2;

            /// <summary>
            /// Initializes a new instance of the <see cref="CounterDoubleProperty"/> class.
            /// </summary>
            /// <param name="propertyNameKey">Key used to look up name of property in table files.</param>
            public CounterDoubleProperty(string propertyNameKey)
            : base(propertyNameKey, typeof(double))
        {
        }

        /// <summary>
        /// Determines whether the supplied value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        protected override void CheckValue(string value)
        { 
            // The base check is not called, which is why a decimal point is allowed here.
            decimal decimalValue = GetDecimalValue(value);

            // Byte 2 of the decimal flags word holds the scale. Example: 1.234 has scale 3 and is
            // rejected, 1.23 has scale 2 and is accepted. Trailing zeros count, so 1.500 is
            // rejected.
            if (System.BitConverter.GetBytes(decimal.GetBits(decimalValue)[3])[2] > MaxDecimals)
            { 
                throw new ArgumentException(string.Format(AquariusText.MaxDecimalPlacesAllowed, MaxDecimals));
            }

            // Negative values are rejected, and so is decimal.MaxValue itself.
            if (decimalValue < decimal.Zero || decimalValue >= decimal.MaxValue)
            {
                throw new ArgumentException(string.Format(AquariusText.ValueMustBeBetween, 0, decimal.MaxValue));
            }
        }
    }
}
