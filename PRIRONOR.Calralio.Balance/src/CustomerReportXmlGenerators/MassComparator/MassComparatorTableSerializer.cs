/*
 * Chooses the XML table and row element names for mass comparator tables. Only items whose runtime
 * type is exactly Table are mapped: one and four columns get no-grid layouts, and other column
 * counts fall back to the certificate serializer's mapping.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator
{
    public class MassComparatorTableSerializer : CertificateTableSerializer
    {
        protected override void getSmartCheckTableInfo(ICustomerReportItem customerReportItem, out bool isTableSupported, out int NoOfColumns, out string TableElementName, out string RowElementName)
        {
            // These defaults mean unsupported; NoOfColumns stays -1 when the item is not a Table
            // at all.
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";

            var tableItem = customerReportItem as Table;
            if (tableItem != null)
            {
                NoOfColumns = TableBuilder.getNoOfColumns(tableItem);
                // The comparison is by exact type name, so a derived table such as
                // GroupedColumnTable skips the switch and stays unsupported, though its real
                // column count is kept.
                if (tableItem.GetType().Name.Equals("Table"))
                {
                    switch (NoOfColumns)
                    {
                        case 1:
                            TableElementName = "OneColumnNoGridTable";
                            RowElementName = "OneColumnNoGridRow";
                            isTableSupported = true;
                            break;
                        case 4:
                            TableElementName = "FourColumnNoGridTable";
                            RowElementName = "FourColumnNoGridRow";
                            isTableSupported = true;
                            break;
                        default:
                            // Other counts, for example 2 or 8, are resolved by the base
                            // serializer, which must assign all four out values again.
                            base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);
                            break;
                    }
                }
            }
            else
            {
                writeLog(eLogMsgType.Info, "<!-- ", "CustomerReportItem " + customerReportItem.getClassName() + " is not a Table",
                         "-->");
            }
        }
    }
}
