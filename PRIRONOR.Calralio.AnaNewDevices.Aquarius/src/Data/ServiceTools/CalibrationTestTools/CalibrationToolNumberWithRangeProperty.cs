/*
 * Two numeric validators built on the decimal-places base. The resistor-box property replaces the
 * base check entirely: it accepts any non-negative number up to a character limit and does not
 * check decimal places. The range property checks inclusive bounds, with an option to exclude the
 * maximum, and then applies the base rules on decimal places.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public class CalibrationToolResistorBoxNumberProperty : CalibrationToolNumberBaseProperty
    {
        private readonly int _maxLength;

        protected override string InvalidNumberToolTip => AquariusText.OnlyPositiveNumbesAllowed;

        /// <summary>
        /// The 20 passed to the base as the decimal-place limit has no effect on validation,
        /// because CheckValue here does not call the base check.
        /// </summary>
        public CalibrationToolResistorBoxNumberProperty(string propertyName, string xmlAttributeName, bool isReadOnly, string propertyValue, int maxLength = 20)
            : base(propertyName, xmlAttributeName, isReadOnly, propertyValue, 20)
        {
            _maxLength = maxLength;
        }

        protected override void CheckValue(string value)
        {
            if (GetDecimalValue(value) < 0)
            {
                throw new ArgumentException(InvalidNumberToolTip);
            }

            // The length is counted in characters of the raw text, separator included, so "12.5"
            // counts as 4 characters.
            if (value.Length > _maxLength)
            {
                throw new ArgumentException(string.Format(AquariusText.ArgumentExceptionMaxCharacters, _maxLength));
            }
        }
    }
    
    public class CalibrationToolNumberWithRangeProperty : CalibrationToolNumberBaseProperty
    {
        protected decimal MinValue { get; }
        protected decimal MaxValue { get; }

        /// <summary>
        /// When set, the maximum itself is out of range.
        /// </summary>
        protected bool IsExcludingMaxValue { get; }

        public CalibrationToolNumberWithRangeProperty(string propertyNameKey, string xmlAttributeName, bool isReadOnly, string propertyValue, decimal minValue, decimal maxValue, int maxDecimals, bool isFixedDecimal = false, bool isExcludingMaxValue = false)
            : base(propertyNameKey, xmlAttributeName, isReadOnly, propertyValue, maxDecimals, isFixedDecimal)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            IsExcludingMaxValue = isExcludingMaxValue;
        }

        /// <summary>
        /// Example with MinValue 0 and MaxValue 10: 10 passes unless the maximum is excluded, 9.99
        /// passes the range and then goes to the decimal-place check, and -1 fails.
        /// </summary>
        protected override void CheckValue(string value)
        {
            var decimalValue = GetDecimalValue(value);

            // Both bounds are inclusive unless the maximum is excluded. The range is checked before the decimal places, so an
            // out-of-range value always reports the range message.
            if (decimalValue < MinValue || decimalValue > MaxValue || IsExcludingMaxValue && decimalValue == MaxValue)
            {
                throw new ArgumentException(string.Format(AquariusText.ValueMustBeBetween, MinValue, MaxValue));
            }

            base.CheckValue(value);
        }
    }
}
