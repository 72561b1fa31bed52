/*
 * Exposes the inherited NewValue string as MaxWavelengthValue and raises a change notification
 * under that name when the value is set or reset. Limits, decimals, alternate value, comparison
 * delegate and visibility all go straight to the base class.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    public class DiagnosisMaxWavelength : DiagnosisWavelengthBaseValue
    {
        public string MaxWavelengthValue
        {
            get
            {
                return NewValue;
            }
            set
            {
                // The notification uses this wrapper's name so that views bound to
                // MaxWavelengthValue pick up the new value.
                NewValue = value;
                RaisePropertyChanged("MaxWavelengthValue");
            }
        }

        public DiagnosisMaxWavelength(string propertyName, string xmlAttributeName, string defaultValue, decimal minValue, decimal maxValue,
            decimal? alternateValue, int maxDecimals, CompareValueDelegate compareValueDelegate, bool isVisible = true) : base(propertyName, xmlAttributeName, defaultValue, minValue, maxValue, alternateValue, maxDecimals, compareValueDelegate, isVisible)
        { }

        /// <summary>
        /// Builds a new instance from another one's settings, including its CompareValue delegate;
        /// the other instance's current NewValue is not passed on.
        /// </summary>
        public DiagnosisMaxWavelength(DiagnosisMaxWavelength wavelengthValue) : this(
            wavelengthValue.PropertyName, wavelengthValue.XmlAttributeName, wavelengthValue.DefaultValue,
            wavelengthValue.MinValue, wavelengthValue.MaxValue, wavelengthValue.AlternateValue, wavelengthValue.MaxDecimals, wavelengthValue.CompareValue, wavelengthValue.IsVisible)
        { }

        public override void Reset()
        {
            base.Reset();
            // The base Reset changes the underlying value, so the wrapper property is announced
            // again for bound views.
            RaisePropertyChanged("MaxWavelengthValue");
        }
    }
}
