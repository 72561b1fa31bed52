/*
 * A certificate string field that rejects any value containing a single quote, a double quote, <
 * or >. It throws ArgumentException with a localized message before the base
 * CertificateBaseStringInfo check runs.
 */
using System;
using System.Text.RegularExpressions;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    public class OsmanthusCertificateStringInfoForCertificateId : CertificateBaseStringInfo
    {
        public OsmanthusCertificateStringInfoForCertificateId(string propertyName,
                                                              string xmlAttributeName,
                                                              string propertyValue = "")
            : base(propertyName, xmlAttributeName, propertyValue)
        {
        }

        /// <summary>
        /// Copies the source's PropertyName and XmlAttributeName and uses its DefaultValue as the
        /// new instance's property value.
        /// </summary>
        public OsmanthusCertificateStringInfoForCertificateId(
            OsmanthusCertificateStringInfoForCertificateId certificateStringInfoForCertificateId)
            : base(certificateStringInfoForCertificateId.PropertyName,
                   certificateStringInfoForCertificateId.XmlAttributeName,
                   certificateStringInfoForCertificateId.DefaultValue)
        {
        }

        #region overridden methods

        protected override void CheckValue(string value)
        {
            // In this verbatim pattern "" is one double quote, so the class holds ' " < >, and the
            // surrounding .* make it a contains-test. A null value makes IsMatch throw
            // ArgumentNullException.
            if (new Regex(@".*['""\<\>].*", RegexOptions.IgnoreCase).IsMatch(value))
            {
                throw new ArgumentException(OsmanthusText.SpecialCharatersForCertificateIdNotAllowed);
            }

            base.CheckValue(value);
        }

        #endregion
    }
}
