/*
 * Serializes a picture table report item as one XML element. The element name and its single row
 * element depend on whether the table holds one or two pictures. Column labels become attributes
 * of the table element. Each picture's footer, image data and type become attributes of one
 * self-closing row element. All attribute names are numbered from 1.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using System.IO;
using System.Security;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    public class OsmanthusPictureTableSerializer : XMLSerializer
    {
        protected override string getElementName(ICustomerReportItem customerReportItem)
        {
            string ret = string.Empty;
            if (customerReportItem is ICustomerReportPictureTable reportPictureTable)
            {
                // Only picture counts of one and two map to an element name. Any other count, and
                // any item that is not a picture table, returns the empty string.
                switch (reportPictureTable.PictureData.Count)
                {
                    case 1:
                        ret = "OnePictureTable";
                        break;
                    case 2:
                        ret = "TwoPictureTable";
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the header and row attribute strings in one pass over the pictures, then writes
        /// three lines and returns true. An item that is not a picture table writes nothing but a
        /// warning and returns false.
        /// </summary>
        public override bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            if (customerReportItem is ICustomerReportPictureTable reportPictureTable)
            {
                string rowName = string.Empty;

                int count = reportPictureTable.PictureData.Count;
                switch (count)
                {
                    case 1:
                        rowName = "OnePictureRow";
                        break;
                    case 2:
                        rowName = "TwoPictureRow";
                        break;
                }

                // Both attribute strings start with empty Key and Label attributes, and the
                // per-picture attributes are appended after them.
                string rowHeaderString = " Key=\"\" Label=\"\"";
                string rowDataString = " Key=\"\" Label=\"\"";
                count = reportPictureTable.PictureData.Count;
                for (int i = 0; i < count; i++)
                {
                    PictureData pictureData = reportPictureTable.PictureData[i];

                    // With two pictures whose headers are "A" and "B", the loop appends
                    // Column1Label="A" and Column2Label="B". Headers and footers are escaped
                    // before insertion.
                    string headerString = string.Format(" Column{0}Label=\"{1}\"", i + 1, SecurityElement.Escape(pictureData.Header));
                    rowHeaderString = rowHeaderString + headerString;

                    string footerString = string.Format(" Column{0}=\"{1}\"", i + 1, SecurityElement.Escape(pictureData.Footer));
                    // Data and Type are inserted without XML escaping, so a quote
                    // or angle bracket in them breaks the output.
                    string dataString = string.Format(" Image{0}=\"{1}\"", i + 1, pictureData.Data);
                    string picTypeString = string.Format(" PictureType{0}=\"{1}\"", i + 1, pictureData.Type);
                    rowDataString = rowDataString + footerString + dataString + picTypeString;
                }

                // getElementName is called for both the start tag and the end tag, so the two tags
                // match. Prefix indents every line, the row gets one extra tab string, and Postfix
                // follows only the end tag.
                ioStream.WriteLine(Prefix + "<" + getElementName(customerReportItem) + rowHeaderString + ">");
                ioStream.WriteLine(Prefix + getTabulatorString() + "<" + rowName + rowDataString + " />");
                ioStream.WriteLine(Prefix + "</" + getElementName(customerReportItem) + ">" + Postfix);
                return true;
            }

            // The warning text is wrapped in XML comment markers.
            writeLog(eLogMsgType.Warning, "<!-- ", "PictureTable without Data", "-->");
            return false;
        }
    }
}
