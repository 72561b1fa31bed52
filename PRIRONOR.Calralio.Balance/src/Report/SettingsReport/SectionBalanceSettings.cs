/*
 * One report section serialized as a Section element. Label, Key and NotStandard become
 * attributes. The signature, tables and page break are optional child elements that XmlSerializer
 * leaves out while they are null. CertRefTable is written under the element name
 * FourColumnNoGridTable. Copy and Equals are used by the report's copy.
 */
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    [XmlRoot("Section")]
    public class SectionBalanceSettings
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("NotStandard")]
        public bool NotStandard { get; set; }
        
        [XmlElement("Signature")]
        public SignatureRow SignatureData { get; set; }

        [XmlElement("OneColumnNoGridTable")]
        public OneColumnNoGridTable OneColumnNoGridTable { get; set; }
        
        [XmlElement("FourColumnNoGridTable")]
        public CertificateReferenceTable CertRefTable { get; set; }
        
        [XmlElement("OneColumnTable")]
        public OneColumnTable OneColumnTable { get; set; }
        
        [XmlElement("TwoColumnTable")]
        public TwoColumnTable TwoColumnTable { get; set; }
        
        [XmlElement("PageBreak")]
        public PageBreak PageBreak { get; set; }
        
        /// <summary>
        /// Shallow copy: assigning a new table to the copy leaves the original alone, but editing
        /// the shared table's rows changes both.
        /// </summary>
        internal SectionBalanceSettings Copy()
        {
            return (SectionBalanceSettings) MemberwiseClone();
        }

        /// <summary>
        /// Compares only Label, Key and NotStandard; table, signature and page-break content is
        /// ignored, and other must be non-null.
        /// </summary>
        internal bool Equals(SectionBalanceSettings other)
        {
            if (Label != other.Label)
                return false;
            if (Key != other.Key)
                return false;
            if (NotStandard != other.NotStandard)
                return false;

            return true;
        }
    }
}
