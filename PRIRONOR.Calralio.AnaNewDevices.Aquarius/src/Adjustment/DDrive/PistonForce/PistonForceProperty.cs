/*
 * Validates and formats a piston force entered as text, accepting -60 to 60 with at most one
 * decimal in the current culture. CheckValue tests the input in a fixed order: empty, too long,
 * group separator, not a number, too many decimals, out of range. The first rule that fails
 * decides the message. UpdateCurrentAndDefaultValue rounds any parsable text to one decimal and
 * stores it as CurrentValue.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using System;
using System.Globalization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonForce
{
    ///<inheritdoc cref="DeviceBaseProperty"/>
    public class PistonForceProperty : DeviceBaseProperty
    {
        private const int MinInputValue = -60;
        private const int MaxInputValue = 60;
        private const int MaxCharacters = 20;
        private static int MaxDecimals => 1;

        /// <summary>
        /// currentValue must be a boxed double, because the cast unboxes it and throws
        /// InvalidCastException for any other boxed type, such as an int.
        /// </summary>
        public PistonForceProperty(string propertyName, string defaultValue, object currentValue)
            : base(propertyName, defaultValue, ((double)currentValue).ToString("0.0"), typeof(double), false) { }

        public PistonForceProperty(string propertyName)
            : base(propertyName, "", "", typeof(double), false) { }

        protected override void CheckValue(string value)
        {
            if (string.IsNullOrEmpty(value)) { throw new ArgumentException(Text.ArgumentExceptionEmptyFieldNotAllowed); }

            if (value.Length > MaxCharacters)
            {
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.MaxLengthIsXCharacters, MaxCharacters));
            }

            string groupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // With en-US, "1,000" fails here with a FormatException rather than an
            // ArgumentException; when both separators are the same character, this check is
            // skipped.
            if (groupSeparator != decimalSeparator && value.Contains(groupSeparator))
            {
                throw new FormatException(Text.InputValueMustBeDecimal);
            }

            if (!decimal.TryParse(value, out decimal outValue))
            {
                throw new ArgumentException(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.OnlyNumbersAllowed);
            }

            // Only the first character of the separator is used: "12.34" splits into "12" and
            // "34", which is two decimals, so it is rejected.
            string[] valueParts = value.Split(decimalSeparator[0]);
            if (valueParts.Length > 1 && valueParts[1].Length > MaxDecimals)
            {
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.MaxDecimalPlacesAllowed, MaxDecimals));
            }

            // Bounds are inclusive: "-60.0" and "60" pass, while "60.1" fails.
            if (outValue < new decimal(MinInputValue) || outValue > new decimal(MaxInputValue))
            {
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.ValueMustBeBetween, MinInputValue, MaxInputValue));
            }
        }

        public override void UpdateCurrentAndDefaultValue(string value)
        {
            // Unparsable text leaves CurrentValue unchanged. Math.Round sends midpoints to the
            // even digit, so "0.25" becomes "0.2" and "12.36" becomes "12.4".
            if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out double dValue))
            {
                dValue = Math.Round(dValue, 1);
                string stringValue = dValue.ToString("0.0", CultureInfo.CurrentCulture);
                CurrentValue = stringValue;
            }
        }
    }
}
