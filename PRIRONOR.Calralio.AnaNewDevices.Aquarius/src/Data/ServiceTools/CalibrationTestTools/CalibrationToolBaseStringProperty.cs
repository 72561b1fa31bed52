/*
 * Text property for calibration tools that shows its translated name, stores the attribute name
 * used when it is written out, and converts "." in incoming values to the current culture's
 * decimal separator, so "0.5" becomes "0,5" under a comma culture.
 */
using System.Globalization;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public  class CalibrationToolBaseStringProperty : StringBaseProperty
    {
        public bool IsReadOnly { get; }
        public string XmlAttributeName { get; }
        public string PropertyNameKey { get; }

        /// <summary>
        /// propertyValue must not be null here, because Replace is called on it directly;
        /// UpdateValues, by contrast, passes a null value on to SetDefaultValue.
        /// </summary>
        public CalibrationToolBaseStringProperty(string propertyNameKey, string xmlAttributeName, bool isReadOnly, string propertyValue)
            : base(LocalizationManager.Translate(propertyNameKey), propertyValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), "")
        {
            XmlAttributeName = xmlAttributeName;
            PropertyNameKey = propertyNameKey;
            IsReadOnly = isReadOnly;
        }

        public void UpdateValues(string defaultValue)
        {
            SetDefaultValue(defaultValue?.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
        }
    }
}
