/*
 * Builds the parts of a customer report: front-page items (title, procedure text with optional
 * testing dates, signature) and main-content sections (a summary table of recorded results,
 * sections of one to three result tables, visual checks and cleaning, remarks and a page break).
 * Recorded results are found as BinSection objects under a parent item through BinReportReader.
 * They are either converted to named tables or read for single values, wrapped in Section objects
 * and appended to the report with addItemToFrontPage or addItemToMainContent. Items are appended
 * in call order, so the caller's sequence of calls sets the order of the report. The page-break
 * helper reads child 2 of the report as main content and acts on the last Section already there,
 * so it must run after the section it should end.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    /// <summary>
    /// Adds the standard title, procedure, signature, summary, check and remark sections to the
    /// final report.
    /// </summary>
    public class FinalReportHelper
    {
        /// <summary>
        /// Wraps the label in a section keyed "ReportTitle" and appends it to the front page, after
        /// any front-page items added earlier.
        /// </summary>
        public static void addReportTitleSectionToFirstPage(TypeOfReport reportType, ref ICustomerReport finalReport, string inLabel)
        {
            Section titleSection = new Section("", "", inLabel, "ReportTitle", "true");
            finalReport.addItemToFrontPage(titleSection);
        }

        public static void addProcedureSectionToFirstPage(TypeOfReport reportType, ref ICustomerReport finalReport, string inText, string lastServiceDateYYYYMMdd = null, string nextServiceDateYYYYMMdd = null)
        {
            // The procedure section carries the Procedure heading and is keyed "TitlePage".
            Section procedureSection = new Section("", "", WorkflowBaseText.Procedure, "TitlePage", "true");

            // The procedure text goes into a one-column table without grid lines, holding a single
            // row keyed "ProcedureText".
            ICustomerReportItem procTable = NamedTableCreator.NamedTable(NamedTableType.OneColumnNoGridTable, "", "", "", "", "", "", "");
            ICustomerReportItem procRow = NamedRowCreator.NamedRow(NamedRowType.OneColumnNoGridRow, "", "ProcedureText", inText);
            procTable.addChild(ref procRow);
            procedureSection.addChild(ref procTable);

            // The dates table is added only when at least one date is given. Its rows appear in
            // the order last date, then next date.
            if ((lastServiceDateYYYYMMdd != null) || (nextServiceDateYYYYMMdd != null))
            {
                ICustomerReportItem datesTable = NamedTableCreator.NamedTable(NamedTableType.TestResultsTable, "", "TestingDates", "", "", "", "", "");

                if (lastServiceDateYYYYMMdd != null)
                {

                    // The date strings are passed into the rows as given; nothing here parses or
                    // checks their format.
                    ICustomerReportItem datesRow = NamedRowCreator.NamedRow(NamedRowType.ServiceDatesRow, "", "TestingDate", WorkflowBaseText.TestingDate, lastServiceDateYYYYMMdd);
                    datesTable.addChild(ref datesRow);

                }

                if (nextServiceDateYYYYMMdd != null)
                {
                    ICustomerReportItem datesRow = NamedRowCreator.NamedRow(NamedRowType.ServiceDatesRow, "", "NextTestingDate", WorkflowBaseText.NextTestingDate, nextServiceDateYYYYMMdd);
                    datesTable.addChild(ref datesRow);
                }

                // Added after the procedure text table, so the dates print below the text.
                procedureSection.addChild(ref datesTable);
            }

            // The section is appended only after all of its children are in place.
            finalReport.addItemToFrontPage(procedureSection);
        }

        public static void addSectionWithSignatureAndTestingDatesToFirstPage(TypeOfReport reportType, ref ICustomerReport finalReport, string SignatureData)
        {

            // The section has no title and no key, and it holds the signature only.
            ICustomerReportItem finalSection = new Section("", "", "", "", "true");
            ICustomerReportItem sig = new Signature_Standard(SignatureData);
            finalSection.addChild(ref sig);
            finalReport.addItemToFrontPage(finalSection);
        }


        public static void addSectionSummaryToMainPage(NamedTableType TableType, ref ICustomerReportItem parent, ref ICustomerReport finalReport, List<string> SummaryTableLabels, List<string> BinSelectionIdToGetResult)
        {

            Section summarySection = new Section("", "", WorkflowBaseText.Summary, "", null);

            // The empty summary section is added before throwing, so the report still carries the
            // heading. Every label needs a matching section ID at the same position.
            if ((parent == null) || (SummaryTableLabels.Count != BinSelectionIdToGetResult.Count))
            {
                finalReport.addItemToMainContent(summarySection);
                throw (new ArgumentException(Text.ArgumentExceptionCannotBeEmpty));
            }
            // Both the column count and the row type come from the table type, so a table type
            // decides which of the branches below runs.
            int NamedOfColums = NamedTableCreator.GetNamedOfColums(TableType);
            NamedRowType RowType = NamedTableCreator.GetNamedRowType(TableType);
            List<string> valuesOfResultNodes = new List<string>();

            // A table type with zero columns skips the result lookup, and the summary section is
            // added with no table.
            if (0 < NamedOfColums)
            {
                foreach (string BinSelectionId in BinSelectionIdToGetResult)
                {
                    // Reset for each ID, so a missing ID shows "-" instead of the result found for
                    // the previous ID.
                    BinSection lastBinSection = null;
                    // The last section with this ID is used, so a repeated activity reports its
                    // latest result. IDs that never occur show "-".
                    BinSection tempBinSection = BinReportReader.GetNextBinSelectionWithID(BinSelectionId, parent);
                    while (tempBinSection != null)
                    {
                        lastBinSection = tempBinSection;
                        // Passing the last match continues the search after it, and the loop stops
                        // when nothing follows. If an ID occurs three times, the third
                        // occurrence's result is kept.
                        tempBinSection = BinReportReader.GetNextBinSelectionWithID(BinSelectionId, parent, lastBinSection);
                    }
                    if (lastBinSection != null)
                    {
                        // The result is shown as its ToString text.
                        valuesOfResultNodes.Add(lastBinSection.Result.ToString());
                    }
                    else
                    {
                        valuesOfResultNodes.Add("-");
                    }
                }

                ICustomerReportItem summaryTable = null;
                // With more labels than columns, only two-column tables are handled: one row per
                // label and result pair. For example, four labels give four rows under the Summary
                // and Status headers.
                if (NamedOfColums < SummaryTableLabels.Count)
                {
                    if (2 == NamedOfColums)
                    {
                        // The two headers are always Summary and Status; the labels become cells
                        // in the first column, not headers.
                        summaryTable = NamedTableCreator.NamedTable(TableType, "", "", WorkflowBaseText.Summary, WorkflowBaseText.Status);

                        // The loop runs over the results, which number the same as the labels
                        // because of the count check at the start.
                        for (int nofRowArgCount = 0; nofRowArgCount < valuesOfResultNodes.Count; nofRowArgCount++)
                        {
                            ICustomerReportItem summaryRow = NamedRowCreator.NamedRow(RowType, "", "", SummaryTableLabels[nofRowArgCount], valuesOfResultNodes[nofRowArgCount]);
                            summaryTable.addChild(ref summaryRow);
                        }
                    }
                    else
                    {
                        finalReport.addItemToMainContent(summarySection);
                        throw (new Exception("unknown case, not implemented yet"));
                    }
                }
                else if (NamedOfColums == SummaryTableLabels.Count)
                {
                    // With as many labels as columns, the labels become the column headers, and a
                    // single row holds all results in the same order. For example, three labels
                    // and three IDs give one header row and one result row.
                    summaryTable = NamedTableCreator.NamedTable(TableType, "", "", SummaryTableLabels);
                    ICustomerReportItem summaryRow = NamedRowCreator.NamedRow(RowType, "", "", valuesOfResultNodes);
                    summaryTable.addChild(ref summaryRow);
                }

                // With fewer labels than columns, no table is built and the section stays empty.
                if (summaryTable != null)
                {
                    summarySection.addChild(ref summaryTable);
                }

            }
            // Both throw paths above also add the section before throwing, so a caller that
            // catches those exceptions still finds the Summary heading in the report.
            finalReport.addItemToMainContent(summarySection);
        }

        /// <summary>
        /// Converts the recorded section into a table of the given type and appends it in a new
        /// section with the given label, key and flag. The method returns true once the section is
        /// appended.
        /// </summary>
        public static bool addSectionWithOneTableToMainContent(ref ICustomerReportItem BinParent, ref ICustomerReport finalReport, string SectionLabel, string SectionKey, string SectionNotStandard,
        NamedTableType Table1Type, BinSection binSection1)
        {
            Section MainSection = new Section("", "", SectionLabel, SectionKey, SectionNotStandard);
            ICustomerReportItem namedTable1 = BinSectionConverter.ConverterBinSectionToNamedTableWithRow(binSection1, Table1Type);

            MainSection.addChild(ref namedTable1);
            finalReport.addItemToMainContent(MainSection);
            return true;
        }

        /// <summary>
        /// Same as the one-table version. The tables appear in argument order: the first section's
        /// table, then the second.
        /// </summary>
        public static bool addSectionWithTwoTablesToMainContent(ref ICustomerReportItem BinParent, ref ICustomerReport finalReport, string SectionLabel, string SectionKey, string SectionNotStandard,
        NamedTableType Table1Type, BinSection binSection1,
        NamedTableType Table2Type, BinSection binSection2)
        {
            Section MainSection = new Section("", "", SectionLabel, SectionKey, SectionNotStandard);
            ICustomerReportItem namedTable1 = BinSectionConverter.ConverterBinSectionToNamedTableWithRow(binSection1, Table1Type);
            ICustomerReportItem namedTable2 = BinSectionConverter.ConverterBinSectionToNamedTableWithRow(binSection2, Table2Type);

            MainSection.addChild(ref namedTable1);
            MainSection.addChild(ref namedTable2);

            finalReport.addItemToMainContent(MainSection);

            return true;
        }

        /// <summary>
        /// Same as the two-table version, with a third table appended last.
        /// </summary>
        public static bool addSectionWithTreeTablesToMainContent(ref ICustomerReportItem BinParent, ref ICustomerReport finalReport, string SectionLabel, string SectionKey, string SectionNotStandard,
    NamedTableType Table1Type, BinSection binSection1,
    NamedTableType Table2Type, BinSection binSection2,
    NamedTableType Table3Type, BinSection binSection3)
        {
            Section MainSection = new Section("", "", SectionLabel, SectionKey, SectionNotStandard);
            ICustomerReportItem namedTable1 = BinSectionConverter.ConverterBinSectionToNamedTableWithRow(binSection1, Table1Type);
            ICustomerReportItem namedTable2 = BinSectionConverter.ConverterBinSectionToNamedTableWithRow(binSection2, Table2Type);
            ICustomerReportItem namedTable3 = BinSectionConverter.ConverterBinSectionToNamedTableWithRow(binSection3, Table3Type);

            MainSection.addChild(ref namedTable1);
            MainSection.addChild(ref namedTable2);
            MainSection.addChild(ref namedTable3);

            finalReport.addItemToMainContent(MainSection);

            return true;
        }

        public static bool addStdVisualChecksAndCleaningSectionToMainContent(ref ICustomerReportItem BinParent, ref ICustomerReport finalReport, string VisualCheckId, string CleaningId)
        {
            // The last section with the visual check ID is used, so a repeated check reports its
            // latest run.
            BinSection binSection1 = BinReportReader.GetLastBinSelectionWithID(VisualCheckId, BinParent);
            // The column headers are written into the recorded section itself before it is
            // converted.
            binSection1.ReplaceValue(BinReportReader.TableColumnLabelAttrKey_1, WorkflowBaseText.Check, EValueType.Text);
            binSection1.ReplaceValue(BinReportReader.TableColumnLabelAttrKey_2, WorkflowBaseText.Result, EValueType.Text);
            // The cleaning section is searched only after the visual check section, so it must be
            // recorded later.
            BinSection binSection2 = BinReportReader.GetLastBinSelectionWithID(CleaningId, BinParent, binSection1);
            // The cleaning table gets CleaningTask and Result as its column headers.
            binSection2.ReplaceValue(BinReportReader.TableColumnLabelAttrKey_1, WorkflowBaseText.CleaningTask, EValueType.Text);
            binSection2.ReplaceValue(BinReportReader.TableColumnLabelAttrKey_2, WorkflowBaseText.Result, EValueType.Text);

            // Both tables use the test results layout under the VisualChecksAndCleaning heading,
            // with an empty key and a null flag, and this method returns whatever the two-table
            // helper returns.
            return addSectionWithTwoTablesToMainContent(ref BinParent, ref finalReport,
            WorkflowBaseText.VisualChecksAndCleaning,"",
            null,
            NamedTableType.TestResultsTable, binSection1,
            NamedTableType.TestResultsTable, binSection2);
        }

        public static void addPageBreakAtEndOfLastSectionInMainContent(ref ICustomerReport finalReport)
        {
            // get parent elements (main content so far). Main content is child 2 of final report.
            ICustomerReportItem content = ((ICustomerReportItem)finalReport).getChild(2);

            // find last Section in content
            ICustomerReportItem lastSection = null;

            // Every child is scanned instead of only the last one, because the last child of the
            // content may not be a Section.
            for (int i = 0; i < content.getNoOfChildren(); i++)
            {
                ICustomerReportItem child = content.getChild(i);

                // Non-Section children are skipped. Only the last Section gets the break, and
                // nothing is added when there is none.
                if (child is Section)
                {
                    lastSection = child;
                }
            }

            // add page break at end
            if (lastSection != null)
            {
                ICustomerReportItem pageBreak = new PageBreak();
                // The break becomes the last child of that section. Anything added to the same
                // section later would come after the break.
                lastSection.addChild(ref pageBreak);
            }

            return;
        }

        public static void addSectionRemarksToMainPage(ref ICustomerReportItem BinParent, ref ICustomerReport finalReport, string remarkBinSectionId = "")
        {
            // Starts true and is cleared either when HasRemark is "False" or when no matching
            // section exists.
            bool addRemarks = true;
            string remarksString = "";
            // An empty ID falls back to the default report activity ID, which is matched by
            // prefix.
            if (remarkBinSectionId.Equals(""))
            {
                remarkBinSectionId = "IReportActivity::PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport.CreateReportActivity";
            }
            // Of all sections whose ID starts with the given text, the last one is used, so the
            // latest remarks win.
            BinSection createreportRemarksBinSection = BinReportReader.GetLastBinSelectionWithIDStartsWith(remarkBinSectionId, BinParent);
            if (createreportRemarksBinSection != null)
            {
                string valueStr;
                EValueType valueType;
                // Remarks are left out only when HasRemark is stored as exactly "False". A missing
                // key still adds the section.
                if (createreportRemarksBinSection.GetValue(BinReportReader.BinSectionHasRemarkKey, out valueStr, out valueType) && valueStr.Equals("False"))
                {
                    addRemarks = false;
                }
                // A missing Remark value gives an empty remark text.
                if (!createreportRemarksBinSection.GetValue(BinReportReader.BinSectionRemarkKey, out remarksString, out valueType))
                {
                    remarksString = "";
                }
            }
            else
            {
                // Without a matching section, no remarks section is added.
                addRemarks = false;
            }
            if (addRemarks)
            {
                // Builds a section keyed "Remarks" that holds a one-column, no-grid table with a
                // single row of the remark text. An empty remark still produces this section
                // unless HasRemark is "False".
                ICustomerReportItem remarksSection = new Section("", "", WorkflowBaseText.RemarksTitle, "Remarks", null);
                ICustomerReportItem remarksText = NamedTableCreator.OneColumnNoGridTable("", "", "");  // empty name!!!
                ICustomerReportItem remarksTextRow = NamedRowCreator.OneColumnNoGridRow("", "", remarksString); // empty name!!!
                remarksText.addChild(ref remarksTextRow);
                remarksSection.addChild(ref remarksText);
                finalReport.addItemToMainContent(remarksSection);
            }
        }
    }
}
