/*
 * Validates wavelength text for range-checked reference-material values. CheckValue parses the
 * text and checks its range and its decimal count; one optional alternate value may fall outside
 * those limits. It then calls an injected compare delegate, which is how a min field checks itself
 * against its max partner. Failures surface as ArgumentException with a localized message that
 * lists the limits. DiagnosisMinWavelength adds a bindable property over NewValue, and
 * DiagnosisWavelength adds nothing to the base checks.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    public abstract class DiagnosisWavelengthBaseValue : ReferenceMaterialBaseValueWithRange
    {
        /// <summary>
        /// A callback that receives a parsed value and rejects it by throwing. CheckValue only
        /// calls it after the value has passed the range and decimal checks.
        /// </summary>
        public delegate void CompareValueDelegate(decimal value);

        /// <summary>
        /// A value accepted even outside the range or the decimal limit. Null means there is no
        /// exception to the limits, and the error messages then omit it.
        /// </summary>
        protected readonly decimal? AlternateValue;

        protected readonly CompareValueDelegate CompareValue;

        public DiagnosisWavelengthBaseValue(string propertyName, string xmlAttributeName, string defaultValue,
            decimal minValue, decimal maxValue, decimal? alternateValue, int maxDecimals,
            CompareValueDelegate compareValueDelegate, bool isVisible = true)
            : base(propertyName, xmlAttributeName, defaultValue, minValue, maxValue, maxDecimals, isVisible)
        {
            AlternateValue = alternateValue;
            CompareValue = compareValueDelegate;
        }

        /// <summary>
        /// Passes on the same delegate instance, so the copy validates against the same counterpart
        /// as the original.
        /// </summary>
        public DiagnosisWavelengthBaseValue(DiagnosisWavelengthBaseValue wavelengthValue) :
            this(
                wavelengthValue.PropertyName, wavelengthValue.XmlAttributeName, wavelengthValue.DefaultValue,
                wavelengthValue.MinValue, wavelengthValue.MaxValue,
                wavelengthValue.AlternateValue, wavelengthValue.MaxDecimals, wavelengthValue.CompareValue,
                wavelengthValue.IsVisible)
        {
        }

        /// <summary>
        /// Parse failure, limit failure and a failed cross-check each end in an exception.
        /// Returning normally means the value is valid.
        /// </summary>
        protected override void CheckValue(string value)
        {
            decimal wlValue;
            int decimals;
            try
            {
                wlValue = GetDecimalValue(value);
            }
            catch (Exception)
            {
                // Even when the text does not parse, the message mentions the alternate value if
                // one exists.
                ShowError(AlternateValue != null);
                return;
            }

            // Reads the decimal's scale, which Decimal.GetBits stores in bits 16 to 23 of element
            // 3: the number of digits after the point as stored. For example, 450.25 gives 2.
            decimals = BitConverter.GetBytes(Decimal.GetBits(wlValue)[3])[2]; // http://stackoverflow.com/questions/763942/how-to-count-the-significant-digits-in-a-number
            // Out of range or too many decimals: with no alternate value this always throws. With
            // an alternate value it throws only if the value differs from it. For example, with
            // range 200–800 and alternate 0, the value 0 passes and 900 throws.
            if (wlValue < MinValue || wlValue > MaxValue || decimals > MaxDecimals)
                if (AlternateValue == null)
                    ShowError(false);
                else if (wlValue != AlternateValue)
                    ShowError(true);

            // Runs last, so the partner field is compared only against a value that already passed
            // this field's own limits.
            CompareValue?.Invoke(wlValue);
        }

        /// <summary>
        /// Always throws. The formatted message takes MinValue and MaxValue, plus AlternateValue
        /// when withAlternateValue is true.
        /// </summary>
        private void ShowError(bool withAlternateValue)
        {
            if (withAlternateValue)
                throw new ArgumentException(string.Format(OsmanthusText.EnterWholeNumerBetweenAnd, MinValue, MaxValue,
                    AlternateValue));
            throw new ArgumentException(string.Format(OsmanthusText.EnterWholeNumerBetween, MinValue, MaxValue));
        }
    }

    public class DiagnosisMinWavelength : DiagnosisWavelengthBaseValue
    {
        /// <summary>
        /// Reads and writes NewValue directly and then raises a change under this property's name
        /// for bindings.
        /// </summary>
        public string MinWavelengthValue
        {
            get { return NewValue; }
            set
            {
                NewValue = value;
                RaisePropertyChanged();
            }
        }

        public DiagnosisMinWavelength(string propertyName, string xmlAttributeName, string defaultValue, decimal minValue,
            decimal maxValue, decimal? alternateValue, int maxDecimals, CompareValueDelegate compareValueDelegate,
            bool isVisible = true)
            : base(
                propertyName, xmlAttributeName, defaultValue, minValue, maxValue, alternateValue, maxDecimals,
                compareValueDelegate, isVisible)
        {
        }

        public DiagnosisMinWavelength(DiagnosisMinWavelength wavelengthValue) :
            this(
                wavelengthValue.PropertyName, wavelengthValue.XmlAttributeName, wavelengthValue.DefaultValue,
                wavelengthValue.MinValue, wavelengthValue.MaxValue,
                wavelengthValue.AlternateValue, wavelengthValue.MaxDecimals, wavelengthValue.CompareValue,
                wavelengthValue.IsVisible)
        {
        }

        /// <summary>
        /// After the base reset, a change is raised so that anything bound to MinWavelengthValue
        /// rereads the restored value.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            RaisePropertyChanged("MinWavelengthValue");
        }
    }

    /// <summary>
    /// Applies the same checks as its base, with no extra bound property and no Reset override.
    /// </summary>
    public class DiagnosisWavelength : DiagnosisWavelengthBaseValue
    {
        public DiagnosisWavelength(string propertyName, string xmlAttributeName, string defaultValue, decimal minValue,
            decimal maxValue, decimal? alternateValue, int maxDecimals, CompareValueDelegate compareValueDelegate,
            bool isVisible = true)
            : base(
                propertyName, xmlAttributeName, defaultValue, minValue, maxValue, alternateValue, maxDecimals,
                compareValueDelegate, isVisible)
        {
        }

        public DiagnosisWavelength(DiagnosisWavelength wavelengthValue) :
            this(
                wavelengthValue.PropertyName, wavelengthValue.XmlAttributeName, wavelengthValue.DefaultValue,
                wavelengthValue.MinValue, wavelengthValue.MaxValue,
                wavelengthValue.AlternateValue, wavelengthValue.MaxDecimals, wavelengthValue.CompareValue,
                wavelengthValue.IsVisible)
        {
        }
    }
}
