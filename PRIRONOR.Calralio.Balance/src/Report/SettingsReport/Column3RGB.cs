using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Adds the third column's background colour on top of the first two columns' colours.
    /// </summary>
    public class Column3RGB:Column2RGB
    {
        #region Option for tests

        /// <summary>
        /// Red color of the background of the third column of the table.
        /// </summary>
        [XmlAttribute("Column3R")]
        public string Column3R { get; set; }

        /// <summary>
        /// Green color of the background of the third column of the table.
        /// </summary>
        [XmlAttribute("Column3G")]
        public string Column3G { get; set; }
        /// <summary>
        /// Blue color of the background of the third column of the table.
        /// </summary>
        [XmlAttribute("Column3B")]
        public string Column3B { get; set; }
        #endregion
    }
}
