/*
 * Picks the XML table and row element names for each table in the functional-test report, and
 * builds the Label attribute written on the table element. The report serializer registers it
 * under "Table". Names come from the column count and from the item IDs of the table or its
 * parent. Cases not mapped here go to the certificate base serializer, and so does a non-empty
 * label.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
    /// <summary>
    /// Class to serialize a CustomerReportTable
    /// </summary>
    public class AquariusFunctionalTestsTableSerializer : CertificateTableSerializer
    {
        /// <summary>
        /// Gets the table element name and row element name
        /// </summary>
        /// <param name="customerReportItem">the CustomerReportItem</param>
        /// <param name="isTableSupported">bool so we know if we found table</param>
        /// <param name="NoOfColumns">so we know how many columns</param>
        /// <param name="TableElementName">the table element name</param>
        /// <param name="RowElementName">the row element name</param>
        protected override void getSmartCheckTableInfo(ICustomerReportItem customerReportItem, out bool isTableSupported, out int NoOfColumns, out string TableElementName,
            out string RowElementName)
        {
            // The outputs are reset first, so every early return leaves a defined "not supported"
            // result: no columns (-1) and empty element names.
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";
            // A cast with as gives null for any item that is not a Table, so the method logs
            // instead of throwing.
            Table checkTable = customerReportItem as Table;
            if (checkTable == null)
            {
                // The warning text is wrapped in XML comment markers. The method then returns with
                // the reset outputs.
                writeLog(eLogMsgType.msgTypeWarn2, "<!-- ", "CustomerReportItem " + customerReportItem.getClassName() + " is not a Table", "-->");
                return;
            }
            NoOfColumns = TableBuilder.getNoOfColumns(checkTable);
            // The exact runtime type name is compared, so a subclass of Table skips the switch
            // entirely. It comes back unsupported, although NoOfColumns already holds its real
            // count.
            if (checkTable.GetType().Name.Equals("Table"))
            {
                // For example, a table with 3 columns gets LabeledThreeColumnsTable and
                // LabeledThreeColumnsRow, whatever its IDs are.
                switch (NoOfColumns)
                {
                    case 1:
                        // Only a one-column table whose parent item ID is exactly "Remarks" gets
                        // the no-grid layout. Other one-column tables fall to the base rules.
                        if (customerReportItem.getParent().getItemId() == "Remarks")
                        {
                            TableElementName = "OneColumnNoGridTable";
                            RowElementName = "OneColumnNoGridRow";
                            isTableSupported = true;
                        }
                        else
                        {
                            // The base call overwrites all four outputs, NoOfColumns included.
                            base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);
                        }
                        break;

                    case 2:
                        // The parent ID is checked before the table's own ID. A table under a
                        // parent such as "TestEquipment1" gets the no-grid layout, even if its own
                        // ID starts with "AsFoundAsLeft".
                        if (customerReportItem.getParent().getItemId().StartsWith("TestEquipment"))
                        {
                            TableElementName = "TwoColumnNoGridTable";
                            RowElementName = "TwoColumnNoGridRow";
                        }
                        else if (customerReportItem.getItemId().StartsWith("AsFoundAsLeft"))
                        {
                            TableElementName = "LabeledTwoColumnsWithSpaceTable";
                            RowElementName = "LabeledTwoColumnsWithSpaceRow";
                        }
                        else
                        {
                            TableElementName = "TwoColumnChecklistTable ";
                            RowElementName = "TwoColumnChecklistTableRow ";
                        }
                        // Every two-column table is marked supported, whichever of the three
                        // layouts it received.
                        isTableSupported = true;
                        break;

                    case 3:
                        TableElementName = "LabeledThreeColumnsTable";
                        RowElementName = "LabeledThreeColumnsRow";
                        isTableSupported = true;
                        break;

                    case 4:
                        TableElementName = "LabeledFourColumnsTable";
                        RowElementName = "LabeledFourColumnsRow";
                        isTableSupported = true;
                        break;

                    case 5:
                        TableElementName = "LabeledFiveColumnsTable";
                        RowElementName = "LabeledFiveColumnsRow";
                        isTableSupported = true;
                        break;

                    // Column counts of 0, or 6 and above, go to the base serializer.
                    default:
                        base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the lable atribute
        /// </summary>
        /// <param name="inTable">the CustomerReportItem to make Label from </param>
        protected override string getLabelAttributStringForTableElement(ICustomerReportItem inTable)
        {
            if (inTable != null)
            {
                // The title and value are joined with a single space, and the result decides which
                // path builds the label.
                string tableString = inTable.getTitleAndValueAsOneString(" ");

                if (tableString.Length > 0)
                {
                    // A non-empty title or value is handled by the base implementation.
                    return base.getLabelAttributStringForTableElement(inTable);
                }
                else
                {
                    // An empty title and value yields the text ` Label=""`, so the attribute is
                    // still written, with no content.
                    return " " + "Label" + "=\"" + tableString + "\"";
                }
            }
            else
            {
                // A null item writes no Label attribute at all and only leaves a debug message.
                writeLog(eLogMsgType.msgTypeDebug2, "<!-- ", "Can't create AttributeString for a TableElemet, if CustomerReportItem doesn't exist", "-->");
                return "";
            }
        }
    }
}
