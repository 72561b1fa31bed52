using System.IO;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator;

namespace PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator
{
    /// <summary>
    /// Splits eight-column tables into an "as found" table for the first four columns and an "as
    /// left" table for the last four; any other column count is handled by the base table
    /// serializer.
    /// </summary>
    public class MassComparatorAsFoundAsLeftTableSerializer : MassComparatorTableSerializer
    {
        /// <summary>
        /// Only the exact type GroupedColumnTable is given a layout; subclasses get the column
        /// count but stay unsupported, with no log entry.
        /// </summary>
        protected override void getSmartCheckTableInfo(ICustomerReportItem customerReportItem, out bool isTableSupported, out int NoOfColumns, out string TableElementName, out string RowElementName)
        {
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";
            if (customerReportItem is GroupedColumnTable)
            {
                var groupedColumnTableItem = (GroupedColumnTable)customerReportItem;
                NoOfColumns = TableBuilder.getNoOfColumns(groupedColumnTableItem);
                if (customerReportItem.GetType().Name.Equals("GroupedColumnTable"))
                {
                    // The count is the full width of the grouped table, so eight columns produce
                    // two four-column layouts once split.
                    switch (NoOfColumns)
                    {
                        case 2:
                            TableElementName = "LabeledTwoColumnsWithSpaceTable";
                            RowElementName = "LabeledTwoColumnsWithSpaceRow";
                            isTableSupported = true;
                            break;
                        case 4:
                            TableElementName = "LabeledTwoColumnsSplittedWithSpaceTable";
                            RowElementName = "LabeledTwoColumnsSplittedWithSpaceRow";
                            // && binds tighter than ||, so the waterfall table always qualifies,
                            // while the range table qualifies only under the sensitivity test.
                            if (customerReportItem.getItemId() == ReportItemId.MC_WaterfallTable.ToString() ||
                                customerReportItem.getItemId() == ReportItemId.MC_RangeTable.ToString() &&
                                customerReportItem.getParent().getItemId() == MassComparatorTest.McSensitivity.ToString())
                            {
                                TableElementName = "LabeledFourColumnsWithSpaceTable";
                                RowElementName = "LabeledFourColumnsWithSpaceRow";
                            }
                            isTableSupported = true;
                            break;
                        // This element pair names each half of the split table, not the whole
                        // eight-column table.
                        case 8:
                            TableElementName = "LabeledFourColumnsTable";
                            RowElementName = "LabeledFourColumnsRow";
                            isTableSupported = true;
                            break;
                        default:
                            writeLog(eLogMsgType.Info, "<!-- ", "CustomerReportItem " + customerReportItem.getClassName() +
                                     " with " + NoOfColumns +
                                     " columns is not supported", "-->");
                            break;
                    }
                }
            }
            else
            {
                writeLog(eLogMsgType.Info, "<!-- ", "CustomerReportItem " + customerReportItem.getClassName() +
                         " is not a AsFoundAsLeftTable", "-->");
            }


        }

        public override bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            bool isTableSupported;
            int NoOfColumns;
            string TableElementName, RowElementName;
            getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);

            // Only the eight-column case is split here; for all other counts the supported flag
            // and element names from above are not used, and the base serializer decides.
            if (NoOfColumns == 8)
            {
                if (isTableSupported == true)
                {
                    // 1. Serialization For As Found Data                  
                    // 1.1 Start Writing the Table ....           
                    string pPrefix = Prefix;
                    writeTableStartElementHalfOfColumns(customerReportItem, pPrefix, TableElementName, NoOfColumns, Postfix, ref ioStream, true);
                    // open all the row for reading data
                    string RowPrefix = pPrefix + getTabulatorString();
                    // 1.2 prepare all the rows of the table, ignore the first row which carry the title and values of the column
                    int childCount = customerReportItem.getNoOfChildren();
                    // The loop starts at 1 because child 0 holds the title and column labels,
                    // which go into the table element's attributes instead.
                    for (int childIndex = 1; childIndex < childCount; childIndex++)
                    {
                        var RowCandidate = customerReportItem.getChild(childIndex);
                        writeRowElementHalfOfColumns(RowCandidate, RowPrefix, RowElementName, NoOfColumns, Postfix, ref ioStream, true);
                    }
                    // 1.4 prepare the end element for the table
                    writeTableEndElement(pPrefix, TableElementName, Postfix, ref ioStream);

                    // 2. Serialization For As Left Data                  
                    // 2.1 Start Writing the Table ....           
                    writeTableStartElementHalfOfColumns(customerReportItem, pPrefix, TableElementName, NoOfColumns, Postfix, ref ioStream, false);
                    // open all the row for reading data
                    RowPrefix = pPrefix + getTabulatorString();
                    // 1.2 prepare all the rows of the table, ignore the first row which carry the title and values of the column
                    childCount = customerReportItem.getNoOfChildren();
                    for (int childIndex = 1; childIndex < childCount; childIndex++)
                    {
                        var RowCandidate = customerReportItem.getChild(childIndex);
                        writeRowElementHalfOfColumns(RowCandidate, RowPrefix, RowElementName, NoOfColumns, Postfix, ref ioStream, false);
                    }
                    // 1.4 prepare the end element for the table
                    writeTableEndElement(pPrefix, TableElementName, Postfix, ref ioStream);
                }
                else
                {
                    // Reached only when an eight-column item is not of the exact
                    // GroupedColumnTable type.
                    writeLog(eLogMsgType.Warning, "<!--", "CustomerReportItem " + customerReportItem.getClassName() +
                             " is not supported by " + this.GetType().Name, "-->");
                    // we have not supported the Table by now so return false
                    return false;
                }
            }
            else
            {
                // serialize as normal sperated table
                return base.serialize(customerReportItem, Prefix, Postfix, ref ioStream);
            }

            return true;
        }

        /// <summary>
        /// Writes the opening tag of one half-table, with the column labels as attributes,
        /// renumbered to start at zero.
        /// </summary>
        protected virtual void writeTableStartElementHalfOfColumns(ICustomerReportItem TableItem, string Prefix, string TableElementName,
            int NoOfColums, string Postfix, ref StreamWriter ioStream, bool isAsFoundData)
        {
            // 1. Fisrt we get all the parameter for open the element
            //    we need all the column label into the tag
            int firstColLableRowIndex = TableBuilder.getChildIndexOfFirstColumnLableRow((Table)TableItem);
            bool isLableRow = true;
            // A negative index means there is no label row; the first data row index is then
            // stored, but no labels are read from it and every label is written empty.
            if (firstColLableRowIndex < 0)
            {
                isLableRow = false;
                firstColLableRowIndex = TableBuilder.getChildIndexOfFirstDataRow((Table)TableItem);
            }
            else
            {
                writeLog(eLogMsgType.Warning, "<!-- ", "Table without Row", "-->");
            }
            if (0 >= NoOfColums)
            {
                writeLog(eLogMsgType.Warning, "<!-- ", "Table without Columns", "-->");
            }

            // The label is prefixed with the localized "as found" or "as left" text, so both
            // halves keep distinct captions.
            string tableArgList = getLabelAttributStringForTableElement(TableItem, isAsFoundData) + getKeyAttributStringForTableElement(TableItem);
            int startColumn, endColumn, startCellIndex;

            // only half of the columns should be set into the table,
            // so the column index for the ICustomerReportItem should starts in a different number to the index of the table columns, startCellIndex has this badness.
            if (isAsFoundData)
            {
                startColumn = 0;
                endColumn = NoOfColums / 2;
                startCellIndex = 0;
            }
            else
            {
                // With eight columns the as-left half reads source columns 4 to 7 and writes them
                // as columns 0 to 3 (col minus 4).
                startColumn = NoOfColums / 2;
                endColumn = NoOfColums;
                startCellIndex = NoOfColums / 2;
            }

            // The full column count is passed on for each label even though only half the columns
            // are written.
            for (int col = startColumn; col < endColumn; col++)
            {
                ICustomerReportItem labelCandidate = null;
                if (isLableRow)
                {
                    // we should read the column labels from a row which match the role
                    labelCandidate = TableItem.getChild(firstColLableRowIndex).getChild(col);
                }
                // else 
                // we just have to write empty column labels
                tableArgList += getAttributeStringForColumnLabelForTableElement(col - startCellIndex, labelCandidate, NoOfColums);
            }

            // 2. write the start element of the Table
            ioStream.WriteLine(Prefix + "<" + TableElementName + tableArgList + ">" + Postfix);
        }

        /// <summary>
        /// Writes one row as a self-closing element whose cells are attributes; cells are
        /// renumbered from zero in the same way as the table labels.
        /// </summary>
        protected virtual void writeRowElementHalfOfColumns(ICustomerReportItem RowCandidate, string RowPrefix, string RowElementName, int NoOfColums, string Postfix, ref StreamWriter ioStream, bool isAsFoundData)
        {
            if (RowCandidate is Row)
            {
                // write the row element with key and label-attribute
                string rowItemString = getLabelAttributStringForRowElement(RowCandidate) + getKeyAttributStringForRowElement(RowCandidate);
                int NoOfCells = RowCandidate.getNoOfChildren();

                int startColumn, endColumn, startCellIndex;

                // only half of the columns should be set into the table,
                // so the column index for the ICustomerReportItem should starts in a different number to the index of the table columns, startCellIndex has this badness.
                if (isAsFoundData)
                {
                    startColumn = 0;
                    endColumn = NoOfColums / 2;
                    startCellIndex = 0;
                }
                else
                {
                    startColumn = NoOfColums / 2;
                    endColumn = NoOfColums;
                    startCellIndex = NoOfColums / 2;
                }

                for (int col = startColumn; col < endColumn; col++)
                {
                    ICustomerReportItem cellCandidate = null;
                    // Rows shorter than the table still get the full number of cell attributes;
                    // the missing cells are passed as null.
                    if (col < NoOfCells)
                    {
                        // the current row has the cell
                        cellCandidate = RowCandidate.getChild(col);
                    }
                    // else
                    // the current row should have the the cell but it doesn't, we will write one empty call into the across the role.

                    // write an empty cell element into the current row
                    rowItemString += getCellAttributStringForRowElement(col - startCellIndex, cellCandidate);

                }

                // 2. write the current row element with the prepared cell into the Element content
                ioStream.WriteLine(RowPrefix + "<" + RowElementName + rowItemString + " />");
            }
            else
            {
                // Children that are not Row items are left out of the output, so the half-table
                // can hold fewer rows than the item has children.
                writeLog(eLogMsgType.Error, "<!-- ", "Exclude " + RowCandidate.GetType().Name + " from the table", "-->");
            }
        }

        protected virtual string getLabelAttributStringForTableElement(ICustomerReportItem inTable, bool isAsFoundData)
        {
            if (inTable != null)
            {
                var label = inTable.getTitleAndValueAsOneString(" ");
                // An empty title and value becomes "Label1", so the caption is never just the
                // prefix.
                if (label.Length <= 0)
                {
                    label = "Label1";
                }

                if (isAsFoundData)
                {
                    // The original label is lowercased because it follows the localized prefix,
                    // e.g. "As found" + " " + "linearity".
                    label = PRIRONOR.Calralio.Properties.Text.AsFound + " " + label.ToLower();
                }
                else
                {
                    label = PRIRONOR.Calralio.Properties.Text.AsLeft + " " + label.ToLower();
                }

                return " Label=\"" + label + "\"";
            }
            // Without an item, no Label attribute is written and only a warning is logged.
            writeLog(eLogMsgType.Warning, "<!-- ", "Can't create AttributeString for a TableElemet, if CustomerReportItem doesn't exist", "-->");
            return "";
        }
    }
}
