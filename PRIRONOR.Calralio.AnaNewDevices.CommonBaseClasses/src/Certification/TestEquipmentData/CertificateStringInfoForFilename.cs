namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Certificate text value restricted to letters and digits so it can be used inside a file
    /// name.
    /// </summary>
    public class CertificateStringInfoForFilename : CertificateBaseStringInfo
    {
        /// <summary>
        /// Creates an instance of <see cref="CertificateStringInfoForFilename"/>. This class is needed for attributes used in file names.
        /// </summary>
        /// <param name="propertyName">Name of ViewModel property which represents the value</param>
        /// <param name="xmlAttributeName">Attribute name in certificate</param>
        /// <param name="propertyValue">Current property value</param>
        public CertificateStringInfoForFilename(string propertyName, string xmlAttributeName, string propertyValue = "") : base(propertyName, xmlAttributeName, propertyValue)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CertificateStringInfoForFilename"/>.
        /// </summary>
        public CertificateStringInfoForFilename(CertificateStringInfoForFilename certificateStringInfoForFilename) : base(certificateStringInfoForFilename.PropertyName, certificateStringInfoForFilename.XmlAttributeName, certificateStringInfoForFilename.DefaultValue)
        {
        }

        #region overrideMethods
        protected override void CheckValue(string value)
        {
            // Accepts the empty string or one or more ASCII letters and digits, any case; "AB12"
            // passes, "AB-12" and "A B" fail.
            Regex rx = new Regex("^$|^[A-Z0-9]+$", RegexOptions.IgnoreCase);
            if (!rx.IsMatch(value))
            {
                throw new ArgumentException(Properties.CommonBaseClassesText.OnlyLettersAndNumbers);
            }
            // The character check runs before the base check, so an ill-formed value reports the
            // letters-and-numbers message first.
            base.CheckValue(value);
        }
        #endregion
    }
}
