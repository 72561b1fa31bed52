using System;
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    /// <summary>
    /// One certified value of a reference material: a decimal number with at most MaxDecimals
    /// decimals, written to the reference material file under XmlAttributeName.
    /// </summary>
    public abstract class ReferenceMaterialBaseValue : StringBaseProperty
    {
        private bool _isVisible;

        public string XmlAttributeName { get; }

        public int MaxDecimals { get; }

        public virtual string Unit => "";

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (value != _isVisible)
                {
                    _isVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The value as a number; text that is no number gives 0.
        /// </summary>
        public decimal DecimalValue =>
            decimal.TryParse(NewValue, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal value) ? value : 0;

        public KeyValuePair<string, object> XmlValue => new KeyValuePair<string, object>(XmlAttributeName, NewValue);

        protected ReferenceMaterialBaseValue(string propertyName, string xmlAttributeName, string defaultValue, int maxDecimals, bool isVisible = true)
            : base(propertyName, defaultValue)
        {
            XmlAttributeName = xmlAttributeName;
            MaxDecimals = maxDecimals;
            _isVisible = isVisible;
        }

        /// <summary>
        /// Makes the value (null gives an empty value) the new default and current value, e.g. when
        /// a reference material file is loaded.
        /// </summary>
        public virtual void UpdateValues(decimal? value, bool isVisible)
        {
            UpdateValues(value?.ToString(CultureInfo.CurrentCulture) ?? "", isVisible);
        }

        public void UpdateValues(string value, bool isVisible)
        {
            SetDefaultValue(value);
            IsVisible = isVisible;
            RaisePropertyChanged(nameof(NewValue));
        }

        protected override void CheckValue(string value)
        {
            decimal decimalValue = GetDecimalValue(value);
            if (BitConverter.GetBytes(decimal.GetBits(decimalValue)[3])[2] > MaxDecimals)
            {
                throw new ArgumentException(string.Format(OsmanthusText.MaxDecimalPlacesAllowed, MaxDecimals));
            }
        }
    }

    /// <summary>
    /// A certified value that must lie between MinValue and MaxValue.
    /// </summary>
    public abstract class ReferenceMaterialBaseValueWithRange : ReferenceMaterialBaseValue
    {
        public decimal MinValue { get; }

        public decimal MaxValue { get; }

        protected ReferenceMaterialBaseValueWithRange(string propertyName, string xmlAttributeName, string defaultValue, decimal minValue,
            decimal maxValue, int maxDecimals, bool isVisible = true)
            : base(propertyName, xmlAttributeName, defaultValue, maxDecimals, isVisible)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        protected override void CheckValue(string value)
        {
            base.CheckValue(value);
            decimal decimalValue = GetDecimalValue(value);
            if (decimalValue < MinValue || decimalValue > MaxValue)
            {
                throw new ArgumentException(string.Format(OsmanthusText.ValueMustBeBetween, MinValue, MaxValue));
            }
        }
    }
}
