/*
 * A certificate string field for file names. CheckValue throws ArgumentException when the value
 * contains any of \ / : * ? " | < >, the characters Windows forbids in file names. Otherwise it
 * defers to the base CertificateBaseStringInfo check.
 */
using System;
using System.Text.RegularExpressions;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    public class OsmanthusCertificateStringInfoForFilename : CertificateBaseStringInfo
    {
        public OsmanthusCertificateStringInfoForFilename(string propertyName,
                                                         string xmlAttributeName,
                                                         string propertyValue = "")
            : base(propertyName, xmlAttributeName, propertyValue)
        {
        }

        /// <summary>
        /// Builds a copy from the source's PropertyName, XmlAttributeName and DefaultValue.
        /// </summary>
        public OsmanthusCertificateStringInfoForFilename(
            OsmanthusCertificateStringInfoForFilename certificateStringInfoForFilename)
            : base(certificateStringInfoForFilename.PropertyName,
                   certificateStringInfoForFilename.XmlAttributeName,
                   certificateStringInfoForFilename.DefaultValue)
        {
        }

        #region overridden methods

        protected override void CheckValue(string value)
        {
            // A new Regex is built on each call, and IgnoreCase has no effect because the class
            // holds no letters. For example, "a/b.txt" is rejected on the slash.
            if (new Regex(@".*[\\/:\*\?\""\|\<\>].*", RegexOptions.IgnoreCase).IsMatch(value))
            {
                throw new ArgumentException(OsmanthusText.SpecialCharatersForFilenameNotAllowed);
            }

            base.CheckValue(value);
        }

        #endregion
    }
}
