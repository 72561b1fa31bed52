using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// A table row
    /// </summary>
    [XmlRootAttribute("TwoColumnRow")]
    public class TwoColumnRow : Column2RGB
    {
        /// <summary>
        /// Gets or sets the label
        /// </summary>
        [XmlAttribute("Label")]
        public string Label { get; set; }
        /// <summary>
        /// Gets or sets the info key
        /// </summary>
        [XmlAttribute("Key")]
        public string Key { get; set; }
        /// <summary>
        /// Gets or sets settings value in the first column of the table.
        /// </summary>
        [XmlAttribute("Column1")]
        public string Column1 { get; set; }
        /// <summary>
        /// Gets or sets settings value in the second column of the table
        /// </summary>
        [XmlAttribute("Column2")]
        public string Column2 { get; set; }

        /// <summary>
        /// Copies an object of type <see cref="TwoColumnRow"/>
        /// </summary>
        /// <returns></returns>
        internal TwoColumnRow Copy()
        {
            // The clone is shallow, but every member is a string, so the copy shares no mutable
            // state with the source, including the inherited colour attributes.
            return (TwoColumnRow)this.MemberwiseClone();
        }

        /// <summary>
        /// Compares the two objects for equality,
        /// </summary>
        /// <param name="other"></param>
        /// <returns>True if the two objects equals</returns>
        internal bool Equals(TwoColumnRow other)
        {
            // Equality covers only Label, Key, Column1 and Column2; the inherited column colours
            // are ignored, so rows differing only in highlight compare equal. A null other throws
            // here.
            if (this.Label != other.Label)
            {
                return false;
            }
            if (this.Key != other.Key)
            {
                return false;
            }
            if (this.Column1 != other.Column1)
            {
                return false;
            }
            if (this.Column2 != other.Column2)
            {
                return false;
            }
            return true;
        }
    }
}
