/*
 * Serializes a GroupedColumnTable as a SmartCheck AsFoundAsLeftTable, reusing the write order of
 * SmartCheckTableSerializer and overriding only its hooks. getSmartCheckTableInfo accepts an item
 * only when its runtime type name is exactly GroupedColumnTable and it has two columns. The label
 * and cell getters then name column 0 AsFound and column 1 AsLeft instead of using numbered Column
 * attributes. Row labels come from the row's own text rather than from its first cell.
 */
using System;
using System.Security;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;

namespace PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator
{
    public class SmartCheckAsFoundAsLeftTableSerializer : SmartCheckTableSerializer
    {
        protected override void getSmartCheckTableInfo( ICustomerReportItem customerReportItem,
                                                        out bool isTableSupported, out int NoOfColumns,
                                                        out string TableElementName, out string RowElementName)
        {
            // These defaults keep every out parameter assigned on each path; any path that leaves
            // isTableSupported false makes serialize log a warning and write nothing.
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";

            if (customerReportItem is GroupedColumnTable)
            {
                GroupedColumnTable TableItem = (GroupedColumnTable)customerReportItem;
                NoOfColumns = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper.TableBuilder.getNoOfColumns(TableItem);

                // Exact type name check: an item that passes the is test but whose runtime type is
                // a subclass keeps isTableSupported false, with no log entry here.
                if (customerReportItem.GetType().Name.Equals("GroupedColumnTable"))
                {
                    switch (NoOfColumns)
                    {/* NoOfColumns includes the Label-Column*/
                        // Only two columns are accepted; e.g. a table with 3 columns logs an error
                        // and is not written.
                        case 2: TableElementName = "AsFoundAsLeftTable"; RowElementName = "AsFoundAsLeftRow"; isTableSupported = true; break;
                        default:
                            isTableSupported = false;
                            writeLog(StdSerializer.eLogMsgType.Error, "<!-- ",
                                "CustomerReportItem "
                                + customerReportItem.getClassName()
                                + " with " + NoOfColumns.ToString()
                                + " columns is not supported", "-->");
                            break;
                    }
                }
            }
            else
            {
                writeLog(StdSerializer.eLogMsgType.Error, "<!-- ",
                    "CustomerReportItem "
                    + customerReportItem.getClassName()
                    + " is not a AsFoundAsLeftTable", "-->");
            }
        }

        /// <summary>
        /// returns an AsFoundLabel or AsLeftLabel AttributeString or an empty string if the given ColumnLabelRowItem doesn't exist
        /// </summary>
        /// <param name="ColumnIndex">start with 0</param>
        /// <param name="inColumnHeaderRowCell"></param>
        /// <returns></returns>
        protected override string getAttributeStringForColumnLabelForTableElement(int ColumnIndex, ICustomerReportItem inColumnHeaderRowCell, int NoOfColumnsInTable)
        {
            // A null cell, as passed when the table has no column label row, yields a warning and
            // no attribute.
            if (null != inColumnHeaderRowCell)
            {
                // The value is escaped before it goes into the attribute, so quotes or angle
                // brackets in a title stay valid XML.
                string Value = SecurityElement.Escape(inColumnHeaderRowCell.getTitleAndValueAsOneString(" "));

                switch (ColumnIndex)
                {
                    // Column 0 is the as-found column and column 1 the as-left column; e.g. a cell
                    // text of 5 mA in column 1 gives  AsLeftLabel="5 mA".
                    case 0: return " AsFoundLabel=\"" + Value + "\"";
                    case 1: return " AsLeftLabel=\"" + Value + "\"";

                    default:
                        writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                            "AsFoudAsLeftTables are only supported with 2 columns", "-->");
                        return "";
                }
            }
            writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                 "No ColumnLable for Column " + ColumnIndex.ToString() + "exists!", "-->");

            return "";
        }

        /// <summary>
        /// Unlike the base version, column 0 is written as a cell attribute here, so each row
        /// carries both an AsFound and an AsLeft value.
        /// </summary>
        protected override string getCellAttributStringForRowElement(int ColumnIndex, ICustomerReportItem inColumnHeaderRowCell)
        {
            if (null != inColumnHeaderRowCell)
            {
                string Value = SecurityElement.Escape(inColumnHeaderRowCell.getTitleAndValueAsOneString(" "));

                switch (ColumnIndex)
                {
                    case 0: return " AsFound=\"" + Value + "\"";
                    case 1: return " AsLeft=\"" + Value + "\"";

                    default:
                        // Through serialize, NoOfColumns is 2, so only indexes 0 and 1 arrive
                        // here; any other index logs a warning and adds nothing.
                        writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                            "AsFoudAsLeftTables are only supported with 2 columns", "-->");
                        return "";
                }
            }
            writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                 "No ColumnLable for Column " + ColumnIndex.ToString() + "exists!", "-->");

            return "";
        }

        /// <summary>
        /// The label comes from the row's own text, not from child 0 as in the base version,
        /// because column 0 holds the AsFound value.
        /// </summary>
        protected override string getLabelAttributStringForRowElement(ICustomerReportItem inRow)
        {
            if (null != inRow)
            {
                if (inRow is Row)
                {
                    string Value = SecurityElement.Escape(inRow.getTitleAndValueAsOneString(" "));
                    return " Label=\"" + Value + "\"";
                }
                else
                {
                    // A non-row argument is logged and then thrown, so serialization of the table
                    // stops here.
                    Exception exc = new Exception("SmartCheckTableSerializer::getLabelAttributStringForRowElement does only accept rows as parameter");
                    writeLog(StdSerializer.eLogMsgType.Error, "<!-- ", "SmartCheckTableSerializer::getLabelAttributStringForRowElement does only accept rows as parameter", "-->");
                    throw exc;
                }
            }
            writeLog(StdSerializer.eLogMsgType.Warning, "<!-- ",
                 "Can't create AttributeString for a RowElemet, if CustomerReportItem doesn't exist" , "-->");

            return "";
        }
    }
}
