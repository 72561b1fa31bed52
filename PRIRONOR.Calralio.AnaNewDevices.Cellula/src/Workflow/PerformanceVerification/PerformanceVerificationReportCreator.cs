/*
 * Builds the performance verification certificate as a customer report. Initialize accepts only
 * TypeOfReport.PV_REPORT: it sets the XML prologue, root node, schema name and serializers, and it
 * must run before the report is assembled. AssembleFinalReport then reads the collected bin data
 * and appends sections in a fixed order: title, procedure, signature and dates, summary,
 * instrument information, slide test details and remarks. The slide test details come from the
 * last recorded bin section of TestWithSlidesActivity. Before each of its runs is converted into a
 * table, its column mapping keys are stored again by KeepMappingKeysUntranslated.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.ReportHelper;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter;

using static PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report.FinalReportHelper;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PerformanceVerification
{
    /// <summary>
    /// The customer report creator of the performance verification: the PV certificate with the
    /// instrument information and the results and raw data of the tests with the PVK test slides.
    /// </summary>
    public class PerformanceVerificationReportCreator : WorkflowProCustomerReportCreator
    {
        public PerformanceVerificationReportCreator(ICore core, IArmService armService)
            : base(core, armService)
        {
        }

        /// <summary>
        /// Only the PV report type is supported; any other gives null.
        /// </summary>
        public override ICustomerReport Initialize(TypeOfReport reportType)
        {
            // Runs on every call, including for an unsupported type that then returns null.
            Reset();

            if (TypeOfReport.PV_REPORT == reportType)
            {
                _ReportType = reportType;
                _XMLPrologue = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                _XMLRootNoteName = "Report";
                _XMLRootNoteAttributeXmlnsXsiNoNamespaceSchemaLocation = "INPUT_CytoDirectPerformanceVerification.xsd";
                // The report type written to the root node is CytoDirectPerformanceVerification,
                // not the PV_REPORT value that was requested.
                _XMLRootNoteAttributeReportType = TypeOfReport.CytoDirectPerformanceVerification.ToString();
                _XMLEpilogue = null;

                // Must follow the assignment of _ReportType above, because the override checks
                // that field rather than its argument.
                SetUpSerializerDictionary(_ReportType);

                return new CustomerReport();
            }

            Logger.Error("Error: Report Type is not supported, ReportCreator has not been initialized");
            return null;
        }

        protected override void SetUpSerializerDictionary(TypeOfReport reportType)
        {
            // The field is tested, not reportType, so a call made before Initialize has set
            // PV_REPORT adds no serializers.
            if (TypeOfReport.PV_REPORT == _ReportType)
            {
                base.SetUpSerializerDictionary(reportType);
                _SerializerDictionary.Add("BinSection", new XMLSerializer());
            }
        }

        public override ICustomerReport GetNewCustomerReportForFinalFile(TypeOfReport reportType)
        {
            // reportType is ignored, so every type gets an empty CustomerReport.
            return new CustomerReport();
        }

        public override async Task<ICustomerReport> AssembleFinalReport(
            TypeOfReport reportType, ICustomerReport collectedBinData, ICustomerReport finalReport)
        {
            // Added before the bin data is checked, so even without collected data the report
            // keeps its title.
            addReportTitleSectionToFirstPage(reportType, ref finalReport, CellulaText.PerformanceVerificationCertificateTitle);

            ICustomerReportItem mainContentItem = getBinMainContentItem(collectedBinData);
            if (mainContentItem == null)
            {
                // Without a main content item in the bin data, the report has only its title
                // section.
                return finalReport;
            }

            CellulaReportHelper.addProcedureSectionToFirstPage(reportType, ref mainContentItem,
                ref finalReport, CellulaText.PerformanceVerificationReportProcedure, _core);

            // The signature file is awaited first because the section built next needs its url.
            string url = await GetSignatureFile();
            addSectionWithSignatureAndTestingDatesToFirstPage(reportType, ref finalReport, url);

            // The summary has one row, pointing at the bin section of the single-activity chapter
            // titled TestWithPvkTestSlides. The workflow gives that chapter the same title, so
            // renaming either one loses the match.
            FinalReportHelper.addSectionSummaryToMainPage(NamedTableType.OneColumnTable, ref mainContentItem, ref finalReport,
                new List<string> { CellulaText.TestWithPvkTestSlides },
                new List<string> { BinSection.GetBinSectionID(BinSectionType.ChapterBasePro, typeof(SingleActivityChapter), CellulaText.TestWithPvkTestSlides) });

            CellulaReportHelper.addSectionInstrumentInformationToMainPage(ref finalReport, _core);

            addSlideTestsSectionToMainPage(ref mainContentItem, ref finalReport);

            addSectionRemarksToMainPage(ref mainContentItem, ref finalReport,
                "IReportActivity::PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport.CreateReportActivity");

            return finalReport;
        }

        /// <summary>
        /// The last recorded test with slides: its checklist of concentration results, then the
        /// slide data and the repetition results of each run it recorded.
        /// </summary>
        private static void addSlideTestsSectionToMainPage(ref ICustomerReportItem binParent, ref ICustomerReport finalReport)
        {
            // Only the last section with this ID is used, so if the step was run more than once,
            // only its latest recording is reported.
            BinSection slideTests = BinReportReader.GetLastBinSelectionWithID(
                BinSection.GetBinSectionID(BinSectionType.ChecklistReportActivity, typeof(TestWithSlidesActivity), CellulaText.TestWithPvkTestSlides),
                binParent);
            // With no recorded test, the slide section is left out, and the caller still adds the
            // remarks.
            if (slideTests == null)
            {
                return;
            }

            // These three values relabel the checklist table. The first column is headed by the
            // test name and the second by Result, and the first column is mapped to the Identifier
            // value.
            slideTests.ReplaceValue(BinReportReader.TableColumnLabelAttrKey_1, CellulaText.TestWithPvkTestSlides, EValueType.ProZedKey);
            slideTests.ReplaceValue(BinReportReader.TableColumnLabelAttrKey_2, CellulaText.Result, EValueType.ProZedKey);
            slideTests.ReplaceValue(BinReportReader.TableColumnMappingKey_1, "Identifier", EValueType.ProZedKey);

            ICustomerReportItem section = new Section("", "", CellulaText.PvkTestSlideDetails, "", null);
            // The checklist of concentration results becomes the section's first table, ahead of
            // the per-run tables.
            ICustomerReportItem results = BinSectionConverter.ConverterBinSectionToNamedTableWithRow(slideTests, NamedTableType.TWOCOLUMN);
            section.addChild(ref results);

            for (int i = 0; i < slideTests.getNoOfChildren(); i++)
            {
                // The as cast gives null for a child that is not a BinSection. run?. and the null
                // check in KeepMappingKeysUntranslated let such a child pass without throwing.
                var run = slideTests.getChild(i) as BinSection;
                KeepMappingKeysUntranslated(run);
                // The table width is chosen from the third column label. For example, a run that
                // labels only columns 1 and 2 gets a TwoColumnTable, and one with a third label
                // gets a FourColumnTable.
                var table = BinSectionConverter.ConverterBinSectionToNamedTableWithRow(run,
                    string.IsNullOrEmpty(run?.GetValueAsString(BinReportReader.TableColumnLabelAttrKey_3)) ? NamedTableType.TwoColumnTable : NamedTableType.FourColumnTable);
                // A run that converts to null adds no table, and the remaining runs are still
                // added.
                if (table != null)
                {
                    section.addChild(ref table);
                }
            }

            finalReport.addItemToMainContent(section);
        }

        /// <summary>
        /// The result tables of a run map their columns by resource keys ("Cellula:Tolerance"), written as plain
        /// strings; EValueType.String is an alias of Text, which the table conversion translates. The keys are
        /// set again as values that are not translated, so that they name the rows' values.
        /// </summary>
        private static void KeepMappingKeysUntranslated(BinSection run)
        {
            // Covers mapping keys 1 to 5, such as TableColumnMappingKey_3. A null run ends the
            // loop before its first pass.
            for (int column = 1; run != null && column <= 5; column++)
            {
                var mappingKey = "TableColumnMappingKey_" + column;
                if (run.GetValue(mappingKey, out var key, out _))
                {
                    // The value stays the same and only its type is replaced with Unknown. A
                    // column without a mapping key is left untouched.
                    run.ReplaceValue(mappingKey, key, EValueType.Unknown);
                }
            }
        }
    }
}
