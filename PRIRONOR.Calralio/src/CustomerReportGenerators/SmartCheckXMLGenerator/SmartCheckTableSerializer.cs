/*
 * Writes a plain Table report item as a SmartCheck XML table. serialize asks
 * getSmartCheckTableInfo whether the item is supported and which element names to use. It may wrap
 * the table in a Section or Subsection element built from the item's title, then writes a table
 * start element carrying the column labels, one self-closing element per data row, and the end
 * element. Each nesting level adds one tabulator string to the prefix. Attribute text comes from
 * protected virtual getters, so a subclass can swap element names and attributes while keeping
 * this write order.
 */
using System;
using System.Linq;
using System.IO;
using System.Security;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator
{
    public class SmartCheckTableSerializer : XMLSerializer // Sections can contain Tables
    {
        /// <summary>
        /// like writing a default value string, but for tables
        /// </summary>
        /// <param name="customerReportItem"></param>
        /// <param name="Prefix"></param>
        /// <param name="Postfix"></param>
        /// <param name="ioStream"></param>
        /// <returns>true if a TableElement was written</returns>
        public override bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            bool isTableSupported;
            int NoOfColumns;
            string TableElementName, RowElementName;
            // The out values decide everything below: a false isTableSupported skips all writing,
            // and NoOfColumns bounds the label and cell loops.
            getSmartCheckTableInfo(customerReportItem,
                                      out isTableSupported, out NoOfColumns,
                                      out TableElementName, out RowElementName);

            if (isTableSupported)
            {
                // added is true only when a wrapper start tag was written; it drives both the
                // extra indentation and the closing tag below, so start and end stay paired.
                bool added = writeReportItemTitleAsSmartCheckSectionStart(customerReportItem, Prefix, Postfix, ref ioStream);

                string NewPrefix = Prefix;
                if (added)
                {
                    NewPrefix = Prefix + getTabulatorString();
                }

                writeTableStartElement(customerReportItem, NewPrefix, TableElementName, NoOfColumns, Postfix, ref ioStream);

                // Rows sit one level below the table element; e.g. with prefix P and a wrapper,
                // the wrapper is at P, the table at P plus one tabulator string, and the rows at P
                // plus two.
                string LabelValuePairPrefix = NewPrefix + getTabulatorString();
                // Every child goes to writeRowElement, which itself skips column label rows and
                // non-row children, so this loop needs no filtering.
                int NoOfRows = customerReportItem.getNoOfChildren();
                for (int RowIndex = 0; RowIndex < NoOfRows; ++RowIndex)
                {
                    ICustomerReportItem RowCandidate = customerReportItem.getChild(RowIndex);
                    writeRowElement(RowCandidate, LabelValuePairPrefix, RowElementName, NoOfColumns, Postfix, ref ioStream);
                } // for all Rows of this Table

                writeTableEndElement(NewPrefix, TableElementName, Postfix, ref ioStream);

                if (added)
                {
                    writeReportItemTitleAsSmartCheckSectionEnd(customerReportItem, Prefix, Postfix, ref ioStream);
                }
            }
            else
            {
                // An unsupported item produces only a log entry, nothing in the stream, and a
                // false result.
                writeLog(StdSerializer.eLogMsgType.Warning, "<!--",
                    "CustomerReportItem " + customerReportItem.getClassName() + " is not supported by "
                    + this.GetType().Name
                    , "-->");

                return false;
            }
            return true;
        }


        /// <summary>
        /// writes Tables and Groups with the same smartCheck Tag <Section><Subsection>
        /// </summary>
        /// <param name="customerReportItem"></param>
        /// <param name="ioStream"></param>
        /// <returns></returns>
        protected virtual bool writeReportItemTitleAsSmartCheckSectionStart(ICustomerReportItem customerReportItem, String Prefix, String Postfix, ref StreamWriter ioStream)
        {
            // A null item is logged and then thrown, unlike the null checks in the attribute
            // getters, which return an empty string.
            if (null == customerReportItem)
            {
                Exception exc = new Exception("No CustomerReportItem exists!");
                writeLog(StdSerializer.eLogMsgType.Warning, "<!--",
                  "Cant create a section with an not existing CustomerReportItem", "-->");
                throw exc;
            }

            // The text is escaped first so quotes and angle brackets keep the attribute
            // well-formed XML; an empty result means the item has no title, and no wrapper is
            // written.
            String ItemTitle = SecurityElement.Escape(customerReportItem.getTitleAndValueAsOneString(" "));
            if (0 < ItemTitle.Length)
            {
                // The parent test picks the tag: inside a Section the wrapper is a Subsection.
                // writeReportItemTitleAsSmartCheckSectionEnd repeats the same test so the closing
                // tag matches.
                if (customerReportItem.getParent() is Section)
                {
                    ioStream.WriteLine(Prefix + "<Subsection Label=\"" + ItemTitle + "\" Key=\"\">" + Postfix);
                }
                else
                {
                    ioStream.WriteLine(Prefix + "<Section Label=\"" + ItemTitle + "\" Key=\"\">" + Postfix);
                }
                return true;
            }

            // Returning false tells serialize to neither indent nor close a wrapper.
            writeLog(StdSerializer.eLogMsgType.Info, "<!-- ",
                    "CustomerReportItem " + customerReportItem.getClassName()
                    + " has no Title", "-->");
            return false;
        }

        /// <summary>
        /// Must get the same item and prefix as the matching start call so that the tag type and
        /// the indentation agree.
        /// </summary>
        protected virtual void writeReportItemTitleAsSmartCheckSectionEnd(ICustomerReportItem TableItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            if (TableItem.getParent() is Section)
            {
                ioStream.WriteLine(Prefix + "</Subsection>" + Postfix);
            }
            else
            {
                ioStream.WriteLine(Prefix + "</Section>" + Postfix);
            }
        }

        protected virtual void writeTableStartElement(ICustomerReportItem TableItem, string Prefix, string TableElementName, int NoOfColums, string Postfix, ref StreamWriter ioStream)
        {
            bool TableHasColumLabelRow = true;
            int UsedToDefineTableStructureIndex;

            // A negative index from TableBuilder means the table has no column label row; every
            // column label getter below then receives null.
            if (0 > (UsedToDefineTableStructureIndex = TableBuilder.getChildIndexOfFirstColumnLableRow((Table)TableItem)))
            {
                TableHasColumLabelRow = false;
                UsedToDefineTableStructureIndex = TableBuilder.getChildIndexOfFirstDataRow((Table)TableItem);
            }
            else
            {
                writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                    "Table without Row", "-->");
            }

            // With zero or negative columns the loop below does nothing, and the element carries
            // only the Label and Key attributes.
            if (0 >= NoOfColums)
            {
                writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                "Table without Columns", "-->");
            }
            string AttributeString =
                getLabelAttributStringForTableElement(TableItem)
                + getKeyAttributStringForTableElement(TableItem);

            // Each column adds one label attribute from the matching cell of the label row; e.g. a
            // table titled Temp with label cells Name, Min, Max gives  Label="Temp" Key=""
            // Column1Label="Name" Column2Label="Min" Column3Label="Max".
            for (int ColumnIndex = 0; ColumnIndex < NoOfColums; ++ColumnIndex)
            {
                ICustomerReportItem CellItem = null;

                if (TableHasColumLabelRow)
                {
                    CellItem = TableItem.getChild(UsedToDefineTableStructureIndex).getChild(ColumnIndex);
                }

                AttributeString += getAttributeStringForColumnLabelForTableElement(ColumnIndex, CellItem, NoOfColums);
            }

            // The start element stays open; writeTableEndElement closes it after the rows.
            ioStream.WriteLine(Prefix + "<" + TableElementName + AttributeString + ">" + Postfix);
        }

        protected virtual void writeTableEndElement(string Prefix, string TableElementName, string Postfix, ref StreamWriter ioStream)
        {
            ioStream.WriteLine(Prefix + "</" + TableElementName + ">" + Postfix);
        }

        /// <summary>
        /// writes it SmartCheck Style (empty element in one line), but with tablewrite
        /// </summary>
        /// <param name="RowCandidate"></param>
        /// <param name="RowPrefix"></param>
        /// <param name="RowElementName"></param>
        /// <param name="NoOfColums"></param>
        /// <param name="Postfix"></param>
        /// <param name="ioStream"></param>
        protected virtual void writeRowElement(ICustomerReportItem RowCandidate, string RowPrefix, string RowElementName, int NoOfColums, string Postfix, ref StreamWriter ioStream)
        {
            // Children that are not rows are left out of the output and only logged as excluded.
            if (RowCandidate is Row)
            {
                if (RowCandidate is ColumnLabelRow)
                {
                    // is already written by the tble-start element
                    return; // no writeing is requested, only a info which suports the interpretaion of the others
                }
                else
                {
                    string AttributeString = 
                              getLabelAttributStringForRowElement(RowCandidate)
                            + getKeyAttributStringForRowElement(RowCandidate);

                    // Columns past the row's last child get a null cell, so a short row yields a
                    // warning and a missing attribute for each absent cell; e.g. NoOfColums 3 with
                    // two children leaves column 2 null.
                    int NoOfDataItems = RowCandidate.getNoOfChildren();
                    for (int ColumnIndex = 0; ColumnIndex < NoOfColums; ++ColumnIndex)
                    {
                        ICustomerReportItem CellItem = null;
                        if (ColumnIndex < NoOfDataItems)
                        {
                            CellItem = RowCandidate.getChild(ColumnIndex);
                        }
                        AttributeString += getCellAttributStringForRowElement(ColumnIndex, CellItem);
                    }

                    // Rows are self-closing elements and, unlike the other lines, are written
                    // without Postfix.
                    ioStream.WriteLine(RowPrefix + "<" + RowElementName + AttributeString + " />");
                }
            }
            else
            {
                writeLog(StdSerializer.eLogMsgType.ExcludeInfo, "<!-- ",
                    "Exclude " + RowCandidate.GetType().Name + " from the table", "-->");
            }
        }

        protected virtual void getSmartCheckTableInfo(  ICustomerReportItem customerReportItem,
                                                        out bool isTableSupported, out int NoOfColumns,
                                                        out string TableElementName, out string RowElementName)
        {
            // These defaults keep all out parameters assigned on every path; NoOfColumns stays -1
            // when the item is not a Table.
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";

            Table TableItem = customerReportItem as Table;

            if (null != TableItem)
            {
                NoOfColumns = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper.TableBuilder.getNoOfColumns(TableItem);

                // The as cast accepts subclasses, but only an item whose runtime type name is
                // exactly Table is supported; a subclass leaves isTableSupported false here
                // without a log entry.
                if (TableItem.GetType().Name.Equals("Table"))
                {
                    // Column counts 1 to 4 map to named element pairs; e.g. 3 columns gives
                    // ThreeColumnTable with ThreeColumnRow rows, while 5 logs an error and leaves
                    // the table unsupported.
                    switch (NoOfColumns)
                    {/* NoOfColumns includes the Label-Column*/
                        case 1: TableElementName = "OneColumnTable"; RowElementName = "OneColumnRow"; isTableSupported = true; break;
                        case 2: TableElementName = "TwoColumnTable"; RowElementName = "TwoColumnRow"; isTableSupported = true; break;
                        case 3: TableElementName = "ThreeColumnTable"; RowElementName = "ThreeColumnRow"; isTableSupported = true; break;
                        case 4: TableElementName = "FourColumnTable"; RowElementName = "FourColumnRow"; isTableSupported = true; break;
                        default:
                            isTableSupported = false;
                            writeLog(StdSerializer.eLogMsgType.Error, "<!-- ",
                                "CustomerReportItem " + TableItem.getClassName() + " with "
                                 + NoOfColumns.ToString() + " columns is not supported", "-->");
                            break;
                    }
                }
            }
            else
            {
                writeLog(StdSerializer.eLogMsgType.Error, "<!-- ",
                     "CustomerReportItem " + customerReportItem.getClassName() + " is not a Table", "-->");
            }
        }

        /// <summary>
        /// like getAttributeStringForRowElement, but for Tables
        /// </summary>
        /// <param name="ColumnIndex"></param>
        /// <param name="inDataRowCell"></param>
        /// <returns></returns>
        protected virtual string getAttributeStringForCell(int ColumnIndex, ICustomerReportItem inDataRowCell)
        {
            if (null == inDataRowCell)
            {
                writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                      "Can't create the AttributeString for a none existing CustomerReportItem", "-->");
                return "";
            }

            string Value = SecurityElement.Escape(inDataRowCell.getTitleAndValueAsOneString(" "));

            // Attribute names count from 1; e.g. ColumnIndex 2 gives  Column3="...".
            int Columnnumber = ColumnIndex + 1; // human columns start with 1
            return " Column" + Columnnumber.ToString() + "=\"" + Value + "\"";
        }

        /// <summary>
        /// returns a ColumnLabel AttributeString or an empty string if the given ColumnLabelRowItem doesn't exist
        /// </summary>
        /// <param name="ColumnIndex">start with 0 (Label-Column)</param>
        /// <param name="inColumnHeaderRowCell"></param>
        /// <returns></returns>
        protected virtual string getAttributeStringForColumnLabelForTableElement(int ColumnIndex, ICustomerReportItem inColumnHeaderRowCell, int NoOfColumsInTable)
        {
            if (null != inColumnHeaderRowCell)
            {
                string Value = SecurityElement.Escape(inColumnHeaderRowCell.getTitleAndValueAsOneString(" "));

                // Numbering counts from 1 here too, so column 0, the label column, gets
                // Column1Label.
                int Columnnumber = ColumnIndex + 1; // human columns start with 1

                return " Column" + Columnnumber.ToString() + "Label=\"" + Value + "\""; ;
            }

            writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                 "No ColumnLable for Column " + ColumnIndex.ToString() + "exists!", "-->");

            return "";
        }

        protected virtual string getCellAttributStringForRowElement(int ColumnIndex, ICustomerReportItem inCell)
        {
            if (null != inCell)
            {
                string Value = SecurityElement.Escape(inCell.getTitleAndValueAsOneString(" "));
                // Column 0 is the row's label column, and its text already goes into the row's
                // Label attribute through getLabelAttributStringForRowElement. For a three-column
                // table the data attributes are therefore Column2 and Column3, matching
                // Column2Label and Column3Label on the table element.
                if (ColumnIndex == 0) return ""; // Columnlabels are written via XxxxTableElement
                int Columnnumber = ColumnIndex + 1; // human columns start with 1
                return " Column" + Columnnumber.ToString() + "=\"" + Value + "\"";
            }
            // A null cell, from a row shorter than the table, logs a warning and adds no
            // attribute.
            writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                 "No ColumnLabel for Column " + ColumnIndex.ToString() + "exists!", "-->");

            return "";
        }

        /// <summary>
        /// SmartCheck needs a Label-Attribut on Table-Element also
        /// </summary>
        /// <param name="inTable"></param>
        /// <returns></returns>
        protected virtual string getLabelAttributStringForTableElement(ICustomerReportItem inTable)
        {
            if (null != inTable)
            {
                string Value = SecurityElement.Escape(inTable.getTitleAndValueAsOneString(" "));

                // An empty title falls back to the fixed text Label1, so a non-null table always
                // gets a non-empty Label.
                if (0 >= Value.Length)
                {
                    Value = "Label1";
                }

                return " Label=\"" + Value + "\"";
            }

            writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                 "Can't create AttributeString for a TableElemet, if CustomerReportItem doesn't exist", "-->");

            return "";
        }

        /// <summary>
        /// returns the String-Value of the Table's Row Column 0
        /// </summary>
        /// <param name="inRow">must be Row-Item</param>
        /// <returns>the Label of 0ter ColumnItem</returns>
        protected virtual string getLabelAttributStringForRowElement(ICustomerReportItem inRow)
        {
            if (null != inRow)
            {
                if (inRow is Row)
                {
                    // The label is the text of the row's child 0, the label column.
                    string Value = SecurityElement.Escape(inRow.getChild(0).getTitleAndValueAsOneString(" "));
                    return " Label=\"" + Value + "\"";
                }
                else
                {
                    // Non-row input is logged and then thrown; writeRowElement only calls this for
                    // Row items.
                    Exception exc = new Exception("SmartCheckTableSerializer::getLabelAttributStringForRowElement does only accept rows as parameter");
                    writeLog(StdSerializer.eLogMsgType.Error, "<!-- ", "SmartCheckTableSerializer::getLabelAttributStringForRowElement does only accept rows as parameter", "-->");
                    throw exc;
                }
            }
            writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                 "Can't create AttributeString for a RowElemet, if CustomerReportItem doesn't exist", "-->");

            return "";
        }

        protected virtual string getKeyAttributStringForTableElement(ICustomerReportItem inTable)
        {
            // Key attributes are always empty here; subclasses can override these two getters to
            // supply keys.
            return " Key=\"\"";
        }

        protected virtual string getKeyAttributStringForRowElement(ICustomerReportItem inRow)
        {
            return " Key=\"\"";
        }
    }
}
