using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    /// <summary>
    /// Certificate date information
    /// </summary>
    public class CertificateDateInfo : DateProperty, ICertificateInfo
    {
        /// <summary>
        /// Information if empty value is allowed or not.
        /// </summary>
        private readonly bool _allowEmptyValue;
        
        /// <summary>
        /// Maximum allowed value.
        /// </summary>
        private readonly DateTime? _maxValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateDateInfo"/> class.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="xmlAttributeName">XML attribute name.</param>
        /// <param name="allowEmptyValue">Information if value can be empty.</param>
        /// <param name="maxValue">Maximum allowed value.</param>
        /// <param name="propertyValue">Value.</param>
        public CertificateDateInfo(string propertyName, string xmlAttributeName, bool allowEmptyValue, DateTime? maxValue = null, DateTime? propertyValue = null)
            : base(propertyName, propertyValue)
        {
            // With allowEmptyValue false, null is rejected in CheckValue.
            _allowEmptyValue = allowEmptyValue;
            XmlAttributeName = xmlAttributeName;
            // Only the date part is compared. Example: a max of 5 March 14:00 still accepts 5
            // March 23:59 but rejects 6 March.
            _maxValue = maxValue;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="certificateDateInfo">Certificate date information.</param>
        public CertificateDateInfo(CertificateDateInfo certificateDateInfo)
            : this(certificateDateInfo.PropertyName, certificateDateInfo.XmlAttributeName, certificateDateInfo._allowEmptyValue, certificateDateInfo._maxValue, certificateDateInfo.DefaultValue)
        {
        }

        /// <summary>
        /// See base class <see cref="DateProperty"/> for more information.
        /// </summary>
        protected override void CheckValue(DateTime? value)
        {
            if (!_allowEmptyValue && value == null)
            {
                throw new ArgumentException(Balance.Properties.Text.ArgumentExceptionNotEmptyOrSpace);
            }

            // A null value passes this check because the lifted comparison with null is false.
            if (_maxValue != null && value?.Date > _maxValue?.Date)
            {
                throw new ArgumentException(Balance.Properties.Text.ArgumentExceptionDateCannotBeInFuture);
            }
        }

        /// <summary>
        /// XML value (pair of XML attribute name and value).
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
        public void UpdateValue(DateTime? value)
        {
            SetDefaultValue(value);
        }
    }
}
