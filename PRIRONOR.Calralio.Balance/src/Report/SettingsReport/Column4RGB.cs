using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Adds the fourth column's background colour on top of the first three columns' colours.
    /// </summary>
    public class Column4RGB:Column3RGB
    {
        #region Option for tests

        /// <summary>
        /// Red color of the background of the forth column of the table.
        /// </summary>
        [XmlAttribute("Column4R")]
        public string Column4R { get; set; }

        /// <summary>
        /// Green color of the background of the forth column of the table.
        /// </summary>
        [XmlAttribute("Column4G")]
        public string Column4G { get; set; }
        /// <summary>
        /// Blue color of the background of the forth column of the table.
        /// </summary>
        [XmlAttribute("Column4B")]
        public string Column4B { get; set; }
        #endregion
    }
}
