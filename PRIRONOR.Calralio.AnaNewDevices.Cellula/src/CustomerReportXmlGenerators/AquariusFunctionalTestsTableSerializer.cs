/*
 * Chooses XML table and row element names for functional-test report tables and builds their Label
 * attribute, overriding two hooks of the certificate table serializer. Plain Table items are
 * classified by column count and, for one and two columns, by the id of their parent item. Cases
 * it doesn't map fall back to the base serializer, and non-table items only log a warning.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.CustomerReportXmlGenerators
{
    public class AquariusFunctionalTestsTableSerializer : CertificateTableSerializer
    {
        /// <summary>
        /// The out values start as unsupported, with -1 columns and empty names. A path that sets
        /// nothing, such as a Table subclass, therefore reports the table as unsupported while
        /// NoOfColumns still holds the counted columns.
        /// </summary>
        protected override void getSmartCheckTableInfo(ICustomerReportItem customerReportItem, out bool isTableSupported, out int NoOfColumns, out string TableElementName, out string RowElementName)
        {
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";
            var table = customerReportItem as Table;
            if (table != null)
            {
                NoOfColumns = TableBuilder.getNoOfColumns(table);
                // Compares the runtime type name, so derived table types skip every mapping below.
                if (table.GetType().Name.Equals("Table"))
                {
                    switch (NoOfColumns)
                    {
                        case 1:
                            // A one-column table gets the no-grid layout only under a parent with
                            // id Remarks; any other one-column table is left to the base.
                            if (customerReportItem.getParent().getItemId() == "Remarks")
                            {
                                TableElementName = "OneColumnNoGridTable";
                                RowElementName = "OneColumnNoGridRow";
                                isTableSupported = true;
                            }
                            else
                            {
                                // The base call reassigns all four out values, including
                                // NoOfColumns.
                                base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);
                            }
                            break;

                        case 2:
                            // Two-column tables under a parent whose id starts with TestEquipment,
                            // such as TestEquipment2, get the no-grid layout; all other two-column
                            // tables become checklist tables.
                            if (customerReportItem.getParent().getItemId().StartsWith("TestEquipment"))
                            {
                                TableElementName = "TwoColumnNoGridTable";
                                RowElementName = "TwoColumnNoGridRow";
                                isTableSupported = true;
                            }
                            else
                            {
                                TableElementName = "TwoColumnChecklistTable ";
                                RowElementName = "TwoColumnChecklistTableRow ";
                                isTableSupported = true;
                            }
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
                        // Any other count, such as 5 or 0, is decided by the base.
                        default:
                            base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);
                            break;
                    }
                }
            }
            else
            {
                // The message is wrapped in XML comment markers, and the out values keep their
                // unsupported defaults.
                writeLog(eLogMsgType.WARNING, "<!-- ", "CustomerReportItem " + customerReportItem.getClassName() + " is not a Table", "-->");
            }
        }

        protected override string getLabelAttributStringForTableElement(ICustomerReportItem inTable)
        {
            if (inTable != null)
            {
                string titleAndValueAsOneString = inTable.getTitleAndValueAsOneString(" ");
                // A non-empty title-and-value string such as "Pump 1" lets the base build the
                // label; an empty one yields the attribute Label="" from that empty string.
                return (titleAndValueAsOneString.Length > 0) ? base.getLabelAttributStringForTableElement(inTable) : (" Label=\"" + titleAndValueAsOneString + "\"");
            }
            // A null table logs an error and yields no attribute text.
            writeLog(eLogMsgType.ERROR, "<!-- ", "Can't create AttributeString for a TableElemet, if CustomerReportItem doesn't exist", "-->");
            return "";
        }
    }
}
