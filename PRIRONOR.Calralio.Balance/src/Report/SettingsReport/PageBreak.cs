using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Resembles an item and has a label and a key
    /// </summary>
    [XmlRootAttribute("PageBreak")]
    public class PageBreak
    {
        #region Properties
        /// <summary>
        /// Gets or sets the label
        /// </summary>
        [XmlAttribute("Label")]
        public string Label { get; set; }
        /// <summary>
        /// Gets or sets the Key
        /// </summary>
        [XmlAttribute("Key")]
        public string Key { get; set; }

        #endregion

    }
}
