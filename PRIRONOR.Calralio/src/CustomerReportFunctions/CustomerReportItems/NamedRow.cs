/*
 * Report row element built on NamedXmlElement. Every overload passes the element name, label and
 * key to the base. The overloads that take column values, from one up to five, store them as
 * metadata named Column1 to ColumnN, in argument order. Each column value first goes through
 * NOTNULL by reference, so what NOTNULL leaves in the variable is what gets stored.
 */
using System;


namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    [Serializable]
    public class NamedRow : NamedXmlElement
    {
        /// <summary>
        /// Adds no column metadata; only the base element is set up.
        /// </summary>
        public NamedRow(string elementName) : base(elementName)
        {
        }
        
        public NamedRow(string elementName, string attrLabelValue) : base(elementName, attrLabelValue)
        {
        }

        public NamedRow(string elementName, string attrLabelValue, string attrKeyValue) : base(elementName,
            attrLabelValue, attrKeyValue)
        {
        }

        /// <summary>
        /// One column: attrColumn1 is stored as Column1 after NOTNULL has processed it.
        /// </summary>
        public NamedRow(
        string elementName,
        string attrLabelValue,
        string attrKeyValue,
        string attrColumn1) : base(elementName,
            attrLabelValue,
            attrKeyValue)
        {
            NOTNULL(ref attrColumn1);
            this.addMetaData("Column1", attrColumn1);
        }

        /// <summary>
        /// For example, new NamedRow("Row", "Label", "Key", "a", "b") stores Column1 = "a" and
        /// Column2 = "b".
        /// </summary>
        public NamedRow(
            string elementName,
            string attrLabelValue,
            string attrKeyValue,
            string attrColumn1,
            string attrColumn2) : base(elementName,
            attrLabelValue,
            attrKeyValue)
        {
            // All values pass through NOTNULL before any metadata is added.
            NOTNULL(ref attrColumn1);
            NOTNULL(ref attrColumn2);
            this.addMetaData("Column1", attrColumn1);
            this.addMetaData("Column2", attrColumn2);
        }
        /// <summary>
        /// Three columns, stored as Column1 to Column3 in argument order.
        /// </summary>
        public NamedRow(
            string elementName,
            string attrLabelValue,
            string attrKeyValue,
            string attrColumn1,
            string attrColumn2,
            string attrColumn3) : base(elementName,
            attrLabelValue,
            attrKeyValue)
        {
            NOTNULL(ref attrColumn1);
            NOTNULL(ref attrColumn2);
            NOTNULL(ref attrColumn3);
            this.addMetaData("Column1", attrColumn1);
            this.addMetaData("Column2", attrColumn2);
            this.addMetaData("Column3", attrColumn3);
        }

        /// <summary>
        /// Four columns, stored as Column1 to Column4 in argument order.
        /// </summary>
        public NamedRow(
            string elementName,
            string attrLabelValue,
            string attrKeyValue,
            string attrColumn1,
            string attrColumn2,
            string attrColumn3,
            string attrColumn4) : base(elementName,
            attrLabelValue,
            attrKeyValue)

        {
            NOTNULL(ref attrColumn1);
            NOTNULL(ref attrColumn2);
            NOTNULL(ref attrColumn3);
            NOTNULL(ref attrColumn4);
            this.addMetaData("Column1", attrColumn1);
            this.addMetaData("Column2", attrColumn2);
            this.addMetaData("Column3", attrColumn3);
            this.addMetaData("Column4", attrColumn4);
        }
        /// <summary>
        /// Five columns, the most any overload takes, stored as Column1 to Column5.
        /// </summary>
        public NamedRow(
            string elementName,
            string attrLabelValue,
            string attrKeyValue,
            string attrColumn1,
            string attrColumn2,
            string attrColumn3,
            string attrColumn4,
            string attrColumn5) : base(elementName,
            attrLabelValue,
            attrKeyValue)
        {
            NOTNULL(ref attrColumn1);
            NOTNULL(ref attrColumn2);
            NOTNULL(ref attrColumn3);
            NOTNULL(ref attrColumn4);
            NOTNULL(ref attrColumn5);
            this.addMetaData("Column1", attrColumn1);
            this.addMetaData("Column2", attrColumn2);
            this.addMetaData("Column3", attrColumn3);
            this.addMetaData("Column4", attrColumn4);
            this.addMetaData("Column5", attrColumn5);
        }
    }
}
