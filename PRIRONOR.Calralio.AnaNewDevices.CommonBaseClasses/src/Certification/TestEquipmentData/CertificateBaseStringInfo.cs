using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    /// <summary>
    /// Base certificate string information.
    /// </summary>
    public abstract class CertificateBaseStringInfo : StringBaseProperty, ICertificateInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateBaseStringInfo"/> class.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="xmlAttributeName">XML attribute name.</param>
        /// <param name="propertyValue">Current value.</param>
        public CertificateBaseStringInfo(string propertyName, string xmlAttributeName, string propertyValue)
            : base(propertyName, propertyValue, "")
        {
            // The third base argument is passed as empty for every certificate string.
            XmlAttributeName = xmlAttributeName;
        }

        /// <summary>
        /// See base class <see cref="StringBaseProperty"/> for more information.
        /// </summary>
        protected override void CheckValue(string value)
        {
            // Null, empty and whitespace-only values are rejected, so a certificate string is
            // always required.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException(Balance.Properties.Text.ArgumentExceptionNotEmptyOrSpace);
            }

            // Example: 20 characters are accepted and 21 are rejected; the limit also appears in
            // the error message.
            if (value.Length > 20)
            {
                throw new ArgumentException(string.Format(Balance.Properties.Text.ArgumentExceptionMaxCharacters, 20));
            }
        }

        /// <summary>
        /// XML value, first value is name of field and second value is XML value itself.
        /// </summary>
        public KeyValuePair<string, object> XmlValue => new KeyValuePair<string, object>(XmlAttributeName, NewValue);

        /// <summary>
        /// Gets XML name for this property.
        /// </summary>
        public string XmlAttributeName { get; }

        /// <summary>
        /// Updates value.
        /// </summary>
        /// <param name="value">New value.</param>
        public void UpdateValue(string value)
        {
            // Sets the default value rather than the edited value, so unsaved-data tracking
            // measures against this value.
            SetDefaultValue(value);
        }
    }
}
