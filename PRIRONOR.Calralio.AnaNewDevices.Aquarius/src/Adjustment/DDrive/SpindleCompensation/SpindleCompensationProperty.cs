/*
 * Validates and formats a spindle compensation entered as a whole number between -2000 and 2000 in
 * the current culture. Unlike the piston force check, the decimal-place rule runs before parsing,
 * and int.TryParse then rejects any fraction. UpdateCurrentAndDefaultValue rounds any parsable
 * text to an integer and stores it as CurrentValue.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using System;
using System.Globalization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation
{
    ///<inheritdoc cref="DeviceBaseProperty"/>
    public class SpindleCompensationProperty : DeviceBaseProperty
    {
        private const int MinInputValue = -2000;
        private const int MaxInputValue = 2000;
        private const int MaxCharacters = 20;
        private static int MaxDecimals => 0;

        /// <summary>
        /// currentValue must be a boxed double, or the unboxing cast throws; it is formatted with
        /// no decimals.
        /// </summary>
        public SpindleCompensationProperty(string propertyName, string defaultValue, object currentValue)
            : base(propertyName, defaultValue, ((double)currentValue).ToString("0"), typeof(double), false) { }

        public SpindleCompensationProperty(string propertyName)
            : base(propertyName, "", "", typeof(double), false) { }

        protected override void CheckValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(Text.ArgumentExceptionEmptyFieldNotAllowed);
            }

            if (value.Length > MaxCharacters)
            {
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.MaxLengthIsXCharacters, MaxCharacters));
            }

            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // With "." as the separator, "5.0" splits into "5" and "0" and fails the decimal rule.
            // "5." leaves an empty second part, passes that rule, and then fails parsing.
            string[] valueParts = value.Split(decimalSeparator[0]);

            if (valueParts.Length > 1 && valueParts[1].Length > MaxDecimals)
            {
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.MaxDecimalPlacesAllowed, MaxDecimals));
            }

            if (!int.TryParse(value, out int outValue))
            {
                throw new ArgumentException(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.OnlyNumbersAllowed);
            }

            // Bounds are inclusive: -2000 and 2000 pass, while 2001 fails.
            if (outValue < MinInputValue || outValue > MaxInputValue)
            {
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.ValueMustBeBetween, MinInputValue, MaxInputValue));
            }
        }

        public override void UpdateCurrentAndDefaultValue(string value)
        {
            // Unparsable text changes nothing. Midpoints round to the even digit, so "2.5" becomes
            // "2" and "1234.6" becomes "1235".
            if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out double dValue))
            {
                dValue = Math.Round(dValue, 0);
                string stringValue = dValue.ToString("0", CultureInfo.CurrentCulture);
                CurrentValue = stringValue;
            }
        }
    }
}
