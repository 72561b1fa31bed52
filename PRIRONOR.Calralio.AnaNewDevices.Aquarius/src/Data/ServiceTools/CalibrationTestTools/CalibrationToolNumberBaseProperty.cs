/*
 * Abstract base for numeric text properties that limits how many digits follow the decimal point,
 * either as an upper bound or, in fixed mode, as an exact count.
 */
using System;
using System.Globalization;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public abstract class CalibrationToolNumberBaseProperty : CalibrationToolBaseStringProperty
    {
        private readonly bool _isFixedDecimal;
        protected int MaxDecimals { get; }
        protected virtual string InvalidNumberToolTip => AquariusText.InputValueMustBeDecimal;

        public CalibrationToolNumberBaseProperty(string propertyNameKey, string xmlAttributeName, bool isReadOnly, string propertyValue, int maxDecimals, bool isFixedDecimal = false)
            : base(propertyNameKey, xmlAttributeName, isReadOnly, propertyValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
        {
            MaxDecimals = maxDecimals;
            _isFixedDecimal = isFixedDecimal;
        }

        protected override void CheckValue(string value)
        {
            // Element 3 of decimal.GetBits holds the scale in bits 16 to 23, which is byte 2 of
            // that int on little-endian hosts. For a parsed 1.250 the scale is 3.
            var bytes = BitConverter.GetBytes(decimal.GetBits(GetDecimalValue(value))[3]);
            var decimals = bytes[2];

            // Example with MaxDecimals 2: in fixed mode 1.5 (scale 1) fails and 1.50 passes;
            // otherwise 1.5 passes and 1.505 (scale 3) fails.
            if (_isFixedDecimal && decimals != MaxDecimals)
            {
                throw new ArgumentException(string.Format(AquariusText.FixedDecimalPlaces, MaxDecimals));
            }

            if (!_isFixedDecimal && decimals > MaxDecimals)
            {
                throw new ArgumentException(string.Format(AquariusText.MaxDecimalPlacesAllowed, MaxDecimals));
            }
        }
    }
}
