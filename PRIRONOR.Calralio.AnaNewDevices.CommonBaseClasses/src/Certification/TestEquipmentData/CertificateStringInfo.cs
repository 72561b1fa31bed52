namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    using System;

    /// <summary>
    /// Certificate text value that additionally rejects double and single quotes after the base
    /// checks pass.
    /// </summary>
    public class CertificateStringInfo : CertificateBaseStringInfo
    {
        /// <summary>
        /// Creates an instance of <see cref="CertificateStringInfo"/>.
        /// </summary>
        /// <param name="propertyName">Name of ViewModel property which represents the value</param>
        /// <param name="xmlAttributeName">Attribute name in certificate</param>
        /// <param name="propertyValue">Current property value</param>
        public CertificateStringInfo(string propertyName, string xmlAttributeName, string propertyValue = "") : base(propertyName, xmlAttributeName, propertyValue)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CertificateStringInfo"/>.
        /// </summary>
        public CertificateStringInfo(CertificateStringInfo certificateStringInfo) : base(certificateStringInfo.PropertyName, certificateStringInfo.XmlAttributeName, certificateStringInfo.DefaultValue)
        {
        }

        #region overrideMethods
        protected override void CheckValue(string value)
        {
            base.CheckValue(value);
            // Quotes are refused so the value cannot break out of the quoted XML attribute it is
            // written to. A null value reaching this line would throw NullReferenceException.
            if (value.Contains("\"") || value.Contains("'"))
            {
                throw new ArgumentException(Properties.CommonBaseClassesText.ApostrophesAndQuotationMarksNotAllowed);
            }
        }
        #endregion
    }
}
