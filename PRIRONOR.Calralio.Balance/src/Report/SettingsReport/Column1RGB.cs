using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Holds the background colour of the first table column as three strings, serialized as XML
    /// attributes. Each derived ColumnNRGB class adds the colours of one more column.
    /// </summary>
    public class Column1RGB:ObservableObject
    {
        #region Option for tests

        /// <summary>
        /// Red color of the background of the first column of the table.
        /// </summary>
        [XmlAttribute("Column1R")]
        public string Column1R { get; set; }

        /// <summary>
        /// Green color of the background of the first column of the table.
        /// </summary>
        [XmlAttribute("Column1G")]
        public string Column1G { get; set; }
        /// <summary>
        /// Blue color of the background of the first column of the table.
        /// </summary>
        [XmlAttribute("Column1B")]
        public string Column1B { get; set; }
        #endregion
    }
}
