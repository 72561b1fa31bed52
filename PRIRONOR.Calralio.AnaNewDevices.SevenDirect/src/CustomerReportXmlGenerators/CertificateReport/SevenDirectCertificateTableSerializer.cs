/*
 * Chooses the XML table and row element names for SevenDirect certificate tables. The choice
 * depends on the column count, the table's own item id and its parent's item id, and the
 * certificate table serializer handles combinations this class does not map. Only objects whose
 * runtime class is named exactly Table are mapped, and any item that is not a Table is logged as
 * critical. The class also writes an explicit empty Label attribute for tables whose combined
 * title-and-value string is empty.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport
{
    public class SevenDirectCertificateTableSerializer : CertificateTableSerializer
    {
        /// <summary>
        /// The out values start as unsupported with -1 columns and empty element names. A Table
        /// subclass receives its column count but otherwise keeps these defaults, and the base
        /// serializer is not consulted for it.
        /// </summary>
        protected override void getSmartCheckTableInfo(
            ICustomerReportItem customerReportItem,
            out bool isTableSupported,
            out int NoOfColumns,
            out string TableElementName,
            out string RowElementName)
        {
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";

            if (customerReportItem is Table table)
            {
                NoOfColumns = TableBuilder.getNoOfColumns(table);
                if (table.GetType().Name.Equals("Table"))
                {
                    switch (NoOfColumns)
                    {
                        // One-column tables under Certification Measurements, Remarks,
                        // VisualChecksAndCleaning or ParameterCheck use the gridless one-column
                        // elements; in any other parent the base serializer decides.
                        case 1:

                            if (customerReportItem.getParent().getItemId() == "Certification Measurements" ||
                                customerReportItem.getParent().getItemId() == "Remarks" ||
                                customerReportItem.getParent().getItemId() == "VisualChecksAndCleaning" ||
                                customerReportItem.getParent().getItemId() == "ParameterCheck")
                            {
                                TableElementName = "OneColumnNoGridTable";
                                RowElementName = "OneColumnNoGridRow";
                                isTableSupported = true;
                            }
                            else
                            {
                                base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns,
                                    out TableElementName, out RowElementName);
                            }

                            break;
                        // Two-column tables become checklist tables only inside
                        // VisualChecksAndCleaning.
                        case 2:
                            if (customerReportItem.getParent().getItemId() == "VisualChecksAndCleaning")
                            {
                                TableElementName = "TwoColumnChecklistTable";
                                RowElementName = "TwoColumnChecklistTableRow";
                                isTableSupported = true;
                            }
                            else
                            {
                                base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns,
                                    out TableElementName, out RowElementName);
                            }

                            break;
                        // Three-column tables become checklist tables only under InterfaceTest or
                        // ParameterCheck.
                        case 3:
                            if (customerReportItem.getParent().getItemId() == "InterfaceTest" ||
                                customerReportItem.getParent().getItemId() == "ParameterCheck")
                            {
                                TableElementName = "ThreeColumnChecklistTable";
                                RowElementName = "ThreeColumnChecklistRow";
                                isTableSupported = true;
                            }
                            else
                            {
                                base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns,
                                    out TableElementName, out RowElementName);
                            }

                            break;
                        // Four-column tables are always supported: plain four-column by default,
                        // gridless under Certification Tools, and labeled under Certification
                        // Measurements or when the table itself is SensorInputTest. The parent is
                        // checked first, so a SensorInputTest table under Certification Tools is
                        // gridless.
                        case 4:
                            TableElementName = "FourColumnTable";
                            RowElementName = "FourColumnRow";
                            if (customerReportItem.getParent().getItemId() == "Certification Tools")
                            {
                                TableElementName = "FourColumnNoGridTable";
                                RowElementName = "FourColumnNoGridRow";
                            }
                            else if (customerReportItem.getParent().getItemId() == "Certification Measurements" ||
                                     customerReportItem.getItemId() == "SensorInputTest")
                            {
                                TableElementName = "LabeledFourColumnsTable";
                                RowElementName = "LabeledFourColumnsRow";
                            }

                            isTableSupported = true;

                            break;
                        // A nine-column table tagged DoNotInclude is reported as unsupported with
                        // empty element names. SevenDirectCertificateReport retags such children
                        // of Certification Measurements to InputsTestForExport before writing its
                        // with-inputs-test file, so they are mapped there.
                        case 9:
                            if (customerReportItem.getItemId() == "DoNotInclude")
                            {
                                isTableSupported = false;
                                break;
                            }

                            TableElementName = "NineColumnTable";
                            RowElementName = "NineColumnRow";
                            isTableSupported = true;
                            break;
                        // Any column count not listed above is left entirely to the base
                        // serializer.
                        default:

                            base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns,
                                out TableElementName, out RowElementName);
                            break;
                    }
                }
                
                return;
            }

            // Reached only for items that are not Table; the message is wrapped in XML comment
            // markers, and the out values keep their defaults.
            writeLog(eLogMsgType.Critical, "<!-- ",
                "CustomerReportItem " + customerReportItem.getClassName() + " is not a Table", "-->");
        }

        /// <summary>
        /// When the item's title and value, joined with a space, form an empty string, an explicit
        /// empty Label attribute is written in place of the base attribute string; a null item logs
        /// a warning and yields no attribute.
        /// </summary>
        protected override string getLabelAttributStringForTableElement(ICustomerReportItem inTable)
        {
            if (inTable != null)
            {
                var titleAndValue = inTable.getTitleAndValueAsOneString(" ");
                if (titleAndValue.Length <= 0)
                    return " Label=\"" + titleAndValue + "\"";
                else
                    return base.getLabelAttributStringForTableElement(inTable);
            }
            else
            {
                writeLog(eLogMsgType.Warning, "<!-- ",
                    "Can't create AttributeString for a TableElemet, if CustomerReportItem doesn't exist", "-->");
                return "";
            }
        }
    }
}
