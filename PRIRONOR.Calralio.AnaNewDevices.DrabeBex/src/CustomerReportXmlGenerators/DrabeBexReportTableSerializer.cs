/*
 * Chooses the XML element names for report tables and builds the Label attribute of a table
 * element. The table info method first sets all four out values to unsupported defaults. For a
 * plain Table it then picks checklist element names by column count, while anything else keeps the
 * defaults or is passed to the base CertificateTableSerializer. An item that is not a table is
 * logged as an error rather than rejected with an exception.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    public class DrabeBexReportTableSerializer : CertificateTableSerializer
    {
        protected override void getSmartCheckTableInfo(ICustomerReportItem customerReportItem, out bool isTableSupported, out int NoOfColumns, out string TableElementName, out string RowElementName)
        {
            // These defaults come first because every out parameter must be assigned before
            // returning. They remain the result for non-tables and for column counts that no case
            // handles.
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";

            var table = customerReportItem as Table;

            if (table != null)
            {
                // The column count is set before the type and count checks, so a caller can see it
                // together with isTableSupported false. The base call for one-column tables may
                // overwrite it.
                NoOfColumns = TableBuilder.getNoOfColumns(table);
                // An exact type-name check excludes subclasses of Table, which keep the
                // unsupported defaults.
                if (table.GetType().Name.Equals("Table"))
                {
                    // Column counts other than 1, 2 and 3 leave the table unsupported.
                    switch (NoOfColumns)
                    {
                        // A single-column table under Remarks is written as a gridless table.
                        // Other single-column tables fall back to the base handling.
                        case 1:
                            {
                                // The parent's id is compared exactly, and getParent is called
                                // without a null check, so a one-column table reaching here must
                                // have a parent.
                                if (customerReportItem.getParent().getItemId() == "Remarks")
                                {
                                    TableElementName = "OneColumnNoGridTable";
                                    RowElementName = "OneColumnNoGridRow";
                                    isTableSupported = true;
                                }
                                else
                                    base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);

                            }
                            break;
                        case 2:
                            {
                                TableElementName = "TwoColumnChecklistTable";
                                RowElementName = "TwoColumnChecklistTableRow";
                                isTableSupported = true;
                            }
                            break;
                        case 3:
                            {
                                TableElementName = "ThreeColumnChecklistTable";
                                RowElementName = "ThreeColumnChecklistRow";
                                isTableSupported = true;
                            }
                            break;
                    }
                }
            }
            else
            {
                // The message is wrapped in XML comment delimiters. Apart from this log entry
                // nothing is set, so the out values stay at their unsupported defaults.
                writeLog(eLogMsgType.eError, "<!-- ",
                    "CustomerReportItem " + customerReportItem.getClassName() + " is not a Table", "-->");
            }
        }

        protected override string getLabelAttributStringForTableElement(ICustomerReportItem inTable)
        {
            if (inTable != null)
            {
                // The joined title and value only decide which branch runs. In the non-empty case
                // the base method builds the label itself.
                string returnString = inTable.getTitleAndValueAsOneString(" ");
                // This looks reversed: the base label is used when the text is non-empty, and an
                // explicit empty Label is written otherwise.
                if (returnString.Length > 0)
                {
                    return base.getLabelAttributStringForTableElement(inTable);
                }
                else
                {
                    // Here returnString has length zero, so the attribute written is Label="" with
                    // an empty value.
                    return " Label=" + "\"" + returnString + "\"";
                }
            }
            else
            {
                writeLog(eLogMsgType.eWarn, "<!-- ",
                    "Can't create AttributeString for a TableElemet, if CustomerReportItem doesn't exist", "-->");
            }

            // Reached only when the table is null.
            return string.Empty;
        }
    }
}
