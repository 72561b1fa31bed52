using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// The certificate references of a settings report: up to five references to the
    /// certificates of the weights used.
    /// </summary>
    [XmlRoot("Group")]
    public class CertificateReferenceGroup
    {
        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("IsEditable")]
        public bool IsEditable { get; set; }

        [XmlElement("Item")]
        public ObservableCollection<CertificateReferenceItem> Items { get; set; } = new ObservableCollection<CertificateReferenceItem>();

        /// <summary>
        /// Adds an empty reference and returns it.
        /// </summary>
        public CertificateReferenceItem AddItem_Get()
        {
            var item = new CertificateReferenceItem { Key = "CertificateReferenceItem" };
            Items.Add(item);
            return item;
        }

        internal CertificateReferenceGroup Copy()
        {
            var copy = (CertificateReferenceGroup)MemberwiseClone();
            copy.Items = new ObservableCollection<CertificateReferenceItem>(Items.Select(item => item.Copy()));
            return copy;
        }
    }
}
