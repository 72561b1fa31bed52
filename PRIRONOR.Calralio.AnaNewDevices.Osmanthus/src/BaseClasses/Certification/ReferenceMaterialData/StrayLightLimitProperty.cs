/*
 * A read-only limit in percent T whose text is set from the selected wavelength rather than typed
 * in. It starts as an empty string with 2 allowed decimals. UpdateValue maps each wavelength to a
 * fixed limit written with the current culture's decimal separator. Wavelengths not covered leave
 * the value unchanged.
 */
using System.Globalization;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public class StrayLightLimitProperty : ReferenceMaterialBaseValue
    {
        #region Properties
        public bool IsReadonly => true;
        public override string Unit => Properties.OsmanthusText.PercentT;
        #endregion

        #region Constructors
        public StrayLightLimitProperty(string propertyName, string xmlAttributeName, bool isVisible = true) : base(propertyName, xmlAttributeName, "", 2, isVisible)
        {
        }

        /// <summary>
        /// Copies the name, XML attribute and visibility. The limit text is not copied and starts
        /// empty.
        /// </summary>
        public StrayLightLimitProperty(StrayLightLimitProperty strayLightLimitProperty) : this(strayLightLimitProperty.PropertyName, strayLightLimitProperty.XmlAttributeName,
            strayLightLimitProperty.IsVisible)
        {

        }
        #endregion

        public void UpdateValue(WavelengthEnum wavelengthEnum)
        {
            switch (wavelengthEnum)
            {
                case WavelengthEnum.OneNineEight:
                    // For example, under a culture whose separator is a comma, 198 yields "2,50".
                    // Under an invariant culture it yields "2.50".
                    NewValue = "2.50".Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    break;
                case WavelengthEnum.TwoTwoZero:
                    NewValue = "0.50".Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    break;
                case WavelengthEnum.ThreeFourZero:
                    NewValue = "0.10".Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    break;
            }
        }
    }
}
