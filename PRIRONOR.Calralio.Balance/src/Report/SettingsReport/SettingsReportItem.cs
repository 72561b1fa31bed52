/*
 * Defines the XML-serializable tables and rows of a settings report: a labeled two-column
 * parameter table with its rows, plus a one-column and a two-column table. Table attributes map to
 * XML attributes and rows map to repeated child elements, so XmlSerializer can read and write
 * them. Each table and row offers a shallow Copy through MemberwiseClone and a field-by-field
 * Equals. The parameter table can also move values across all its rows, Column1 into Column2 or
 * back, by calling the method of the same name on each row.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    [XmlRoot("LabeledTwoColumnsWithSpaceTable")]
    public class ParameterSettingsTable
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Column1Label")]
        public string Column1Label { get; set; }

        [XmlAttribute("Column2Label")]
        public string Column2Label { get; set; }

        /// <summary>
        /// Each row is written as its own LabeledTwoColumnsWithSpaceRow element directly under the
        /// table, with no wrapping list element.
        /// </summary>
        [XmlElement("LabeledTwoColumnsWithSpaceRow")]
        public ObservableCollection<ParameterSettingsTableRow> Items { get; set; }

        /// <summary>
        /// Shallow copy: the clone shares the same Items collection and row objects, so editing a
        /// row through the copy also changes the original.
        /// </summary>
        internal ParameterSettingsTable Copy()
        {
            return (ParameterSettingsTable) MemberwiseClone();
        }

        /// <summary>
        /// Strings compare by value, and two nulls count as equal. Items uses
        /// ObservableCollection's inherited Equals, which is reference equality, so the result is
        /// true only when both tables hold the very same collection instance, as a table and its
        /// Copy do. other must not be null.
        /// </summary>
        internal bool Equals(ParameterSettingsTable other)
        {
            if (Label != other.Label)
            {
                return false;
            }
            if (Key != other.Key)
            {
                return false;
            }
			if (Column1Label != other.Column1Label)
            {
                return false;
            }
            if (Column2Label != other.Column2Label)
            {
                return false;
            }
            return Items.Equals(other.Items);
        }

        /// <summary>
        /// Items must be set, because foreach over a null collection throws; every row copies its
        /// own Column1 into Column2.
        /// </summary>
        public void CopyAsFoundToAsLeft()
        {
            foreach (var column2RgbRow in Items)
            {
                column2RgbRow.CopyAsFoundToAsLeft();
            }
        }

        /// <summary>
        /// Reverse direction: every row copies Column2 into Column1, overwriting it.
        /// </summary>
        public void CopyAsLeftToAsFound()
        {
            foreach (var column2RgbRow in Items)
            {
                column2RgbRow.CopyAsLeftToAsFound();
            }
        }
    }

    public class ParameterSettingsTableRow
      : Column2RGB
    {

        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Column1")]
        public string Column1 { get; set; }

        [XmlAttribute("Column2")]
        public string Column2 { get; set; }




        /// <summary>
        /// The new modifier hides the base Copy, so which Copy runs depends on the static type of
        /// the reference. The clone also carries the inherited fields.
        /// </summary>
        internal new ParameterSettingsTableRow Copy()
        {
            return (ParameterSettingsTableRow) MemberwiseClone();
         
        }

        /// <summary>
        /// Only the four fields declared here take part; anything inherited from the base class is
        /// not compared.
        /// </summary>
        internal bool Equals(ParameterSettingsTableRow other)
        {
            if (Label != other.Label)
            {
                return false;
            }
            if (Key != other.Key)
            {
                return false;
            }
            if (Column1 != other.Column1)
            {
                return false;
            }
            return (Column2 == other.Column2);
        }

        /// <summary>
        /// Column2 takes the value of Column1, and Column1 is left unchanged.
        /// </summary>
        public void CopyAsFoundToAsLeft()
        {
            Column2 = Column1;
        }

        public void CopyAsLeftToAsFound()
        {
            Column1 = Column2;
        }
    }

    [XmlRoot("OneColumnTable")]
    public class OneColumnTable
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Column1Label")]
        public string Column1Label { get; set; }

        [XmlElement("OneColumnRow")]
        public ObservableCollection<OneColumnRow> Items { get; set; }

        /// <summary>
        /// Shallow clone: the copy and the original share one Items collection.
        /// </summary>
        internal OneColumnTable Copy()
        {
            return (OneColumnTable)MemberwiseClone();
        }

        /// <summary>
        /// Items is compared by reference, as in ParameterSettingsTable.Equals, so equal rows held
        /// in different collections still give false.
        /// </summary>
        internal bool Equals(OneColumnTable other)
        {
            if (Label != other.Label)
            {
                return false;
            }
            if (Key != other.Key)
            {
                return false;
            }
            if (Column1Label != other.Column1Label)
            {
                return false;
            }
            return Items.Equals(other.Items);
        }
    }

    [XmlRoot("OneColumnRow")]
    public class OneColumnRow
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Column1")]
        public string Column1 { get; set; }

        internal OneColumnRow Copy()
        {
            return (OneColumnRow)MemberwiseClone();
        }

        /// <summary>
        /// The row has no nested collection, so this is a full value comparison of its three
        /// strings.
        /// </summary>
        internal bool Equals(OneColumnRow other)
        {
            if (Label != other.Label)
            {
                return false;
            }
            if (Key != other.Key)
            {
                return false;
            }
            return (Column1 == other.Column1);
        }
    }

    [XmlRoot("TwoColumnTable")]
    public class TwoColumnTable
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Column1Label")]
        public string Column1Label { get; set; }

        [XmlAttribute("Column2Label")]
        public string Column2Label { get; set; }

        [XmlElement("TwoColumnRow")]
        public ObservableCollection<TwoColumnRow> Items { get; set; }

        /// <summary>
        /// Shallow clone that shares Items with the original.
        /// </summary>
        internal TwoColumnTable Copy()
        {
            return (TwoColumnTable)MemberwiseClone();
        }

        /// <summary>
        /// Same field order and the same reference comparison of Items as the other tables; other
        /// must not be null.
        /// </summary>
        internal bool Equals(TwoColumnTable other)
        {
            if (Label != other.Label)
            {
                return false;
            }
            if (Key != other.Key)
            {
                return false;
            }
            if (Column1Label != other.Column1Label)
            {
                return false;
            }
            if (Column2Label != other.Column2Label)
            {
                return false;
            }
            return Items.Equals(other.Items);
        }
    }
}
