using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Adds the second column's background colour. The as-found/as-left comparison writes its
    /// highlight into these properties.
    /// </summary>
    public class Column2RGB:Column1RGB
    {
        #region Option for tests

        /// <summary>
        /// Red color of the background of the second column of the table.
        /// </summary>
        [XmlAttribute("Column2R")]
        public string Column2R { get; set; }

        /// <summary>
        /// Green color of the background of the second column of the table.
        /// </summary>
        [XmlAttribute("Column2G")]
        public string Column2G { get; set; }
        /// <summary>
        /// Blue color of the background of the second column of the table.
        /// </summary>
        [XmlAttribute("Column2B")]
        public string Column2B { get; set; }
        #endregion
    }
}
