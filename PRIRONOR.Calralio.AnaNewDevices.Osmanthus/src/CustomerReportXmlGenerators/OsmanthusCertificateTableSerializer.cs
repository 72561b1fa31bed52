/*
 * Chooses the XML table and row element names for a report table from its column count, its own
 * item id and its parent section's id, and reports whether the layout is supported. Cases not
 * handled here go to the base serializer, which then sets all four outputs itself. It also builds
 * the Label attribute for table elements and leaves non-empty labels to the base class. The
 * certificate serializer registers this class for Table items.
 */
using PRIRONOR.Lars.FileList.Catalogs;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    /// <summary>
    /// Serialization class for outputting a table for the OsmanthusCertificateXmlGenerator
    /// </summary>
    public class OsmanthusCertificateTableSerializer : CertificateTableSerializer
    {
        /// <summary>
        /// Returns a Table Type based on information from the CustomerReportItem
        /// </summary>
        /// <param name="customerReportItem">Current CustomerReportItem that contain all attributes to read</param>
        /// <param name="isTableSupported">flag whether the Table Type information has been found</param>
        /// <param name="NoOfColumns">no of columns in the found Table type</param>
        /// <param name="TableElementName">Table Type found otherwise null</param>
        /// <param name="RowElementName">Row Type found otherwise null</param>
        protected override void getSmartCheckTableInfo(ICustomerReportItem customerReportItem, out bool isTableSupported, out int NoOfColumns, out string TableElementName, out string RowElementName)
        {
            // These defaults remain for items that are not tables. They also remain for tables
            // whose runtime type name differs from ReportStringLiteral.Table, though NoOfColumns
            // is filled in for those.
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";

            Table customerReportTable = customerReportItem as Table;
            if (customerReportTable != null)
            {
                NoOfColumns = TableBuilder.getNoOfColumns(customerReportTable);

                // Only tables whose class name equals ReportStringLiteral.Table are mapped; a
                // derived table type keeps isTableSupported false.
                if (customerReportTable.GetType().Name.Equals(ReportStringLiteral.Table))
                {
                    switch (NoOfColumns)
                    {
                        case 1:
                            // One-column tables directly in the Remarks section use a layout
                            // without grid lines.
                            if (customerReportItem.getParent().getItemId() == ReportSection.Remarks)
                            {
                                TableElementName = "OneColumnNoGridTable";
                                RowElementName = "OneColumnNoGridRow";
                                isTableSupported = true;
                            }
                            else if (customerReportItem.getItemId().StartsWith(ReportSection.ChartEmfData))
                            {
                                TableElementName = "OnePictureTable";
                                RowElementName = "OnePictureRow";
                                isTableSupported = true;
                            }
                            else
                            {
                                // The base call overwrites all four out values, including
                                // NoOfColumns.
                                base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);
                            }
                            break;

                        case 2:
                            // Two-column tables directly under ReferenceMaterial are written
                            // without grid lines. The checks run in this order, so a chart table
                            // in that section still gets the no-grid layout.
                            if (customerReportItem.getParent().getItemId() == ReportSection.ReferenceMaterial)
                            {
                                TableElementName = "TwoColumnNoGridTable";
                                RowElementName = "TwoColumnNoGridRow";
                                isTableSupported = true;
                            }
                            else if (customerReportItem.getItemId().StartsWith(ReportSection.ChartEmfData))
                            {
                                TableElementName = "TwoPictureTable";
                                RowElementName = "TwoPictureRow";
                                isTableSupported = true;
                            }
                            else if (customerReportItem.getParent().getItemId() == ReportSection.MergedTestResults)
                            {
                                TableElementName = "TwoColumnChecklistTable";
                                RowElementName = "TwoColumnChecklistTableRow ";
                                isTableSupported = true;
                            }
                            else
                            {
                                base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);
                            }
                            break;

                        case 3:
                            // Every three-column table is supported; it uses the labeled layout
                            // unless its id is exactly ResetLampUsage.
                            TableElementName = "LabeledThreeColumnsTable";
                            RowElementName = "LabeledThreeColumnsRow";
                            isTableSupported = true;
                            if (customerReportItem.getItemId() == ReportSection.ResetLampUsage)
                            {
                                TableElementName = "ThreeColumnTable";
                                RowElementName = "ThreeColumnRow";
                                isTableSupported = true;
                            }
                            break;

                        case 4:
                            TableElementName = "FourColumnTable";
                            RowElementName = "FourColumnRow";
                            // The labeled four-column layout applies only to a table directly
                            // under MergedTestResults whose id is not ReferenceUsed and does not
                            // start with WavelengthAccuracy. StartsWith also catches ids that
                            // carry a phase suffix. All other four-column tables keep the plain
                            // layout.
                            if (customerReportItem.getParent().getItemId() == ReportSection.MergedTestResults)
                            {
                                if (customerReportItem.getItemId() != ReportSection.ReferenceUsed)
                                {
                                    if (!customerReportItem.getItemId().StartsWith(OsmanthusTest.WavelengthAccuracy.ToString()))
                                    {
                                        TableElementName = "LabeledFourColumnsTable";
                                        RowElementName = "LabeledFourColumnsRow";
                                    }
                                }
                            }
                            // Four-column tables are supported whichever layout was picked.
                            isTableSupported = true;
                            break;

                        default:
                            // Other column counts, such as zero or five or more, are left to the
                            // base serializer.
                            base.getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumns, out TableElementName, out RowElementName);
                            break;
                    }
                }
                // Returning here skips the error log, which is meant only for items that are not
                // tables.
                return;
            }
            // A non-table item keeps the defaults set above and is reported as an error inside an
            // XML comment.
            writeLog(eLogMsgType.Error, "<!-- ", $"CustomerReportItem {customerReportItem.getClassName()} is not a Table", "-->");
        }

        /// <summary>
        /// A few <Table> need a Label attribute, this function constructs the Label attribute if the CustomerReportItem contain correct information.
        /// </summary>
        /// <param name="inTable">The table to get attribute from. Can never be null.</param>
        /// <returns>A Label="Value1 + " " + Value2 to be added to the Table element if the attribute exist and is filled</returns>
        protected override string getLabelAttributStringForTableElement(ICustomerReportItem inTable)
        {
            if (inTable != null)
            {
                // Joins title and value with a space.
                string s = inTable.getTitleAndValueAsOneString(" ");
                // The base class builds a non-empty label. An empty one yields a Label attribute
                // whose value is empty quotes.
                if (s.Length > 0)
                {
                    return base.getLabelAttributStringForTableElement(inTable);
                }
                return " Label=\"" + s + "\"";
            }
            // A null item gives no attribute, only a warning written inside an XML comment.
            writeLog(eLogMsgType.Warning, "<!-- ", "Can't create AttributeString for a TableElemet, if CustomerReportItem doesn't exist", "-->");
            return "";
        }
    }
}
