/*
 * Assembles the customer maintenance report for the instrument. It regroups test-result sections
 * from the report content into a fixed sequence of merged sections: as-found status, history
 * export, visual checks and cleaning, functional tests, adjustments, as-left status, as-left
 * adjustments and additional as-left status. It also answers queries about the latest result
 * section per test type after the last workflow control. These queries cover config file names,
 * result file names and chart file names. Most lookups go through the inherited ContentItem and
 * GetSectionUsingItemId. Merging clears the titles of the source sections it reads, so those
 * sections stay changed for any later caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.DarkCurrent;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using Text = PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    /// <summary>
    /// Maintenance variant of the certificate report; it supplies its own titles, section merging
    /// and XML generator to the base report.
    /// </summary>
    public class OsmanthusMaintenanceReport : OsmanthusCertificateBaseReport
    {
        /// <summary>
        /// True only when an activity factory was given and it reports a non-blank display name for
        /// the dark current adjustment activity. When false, GetAdjustmentResultTable leaves out
        /// every dark current adjustment row, both as-found and as-left.
        /// </summary>
        private readonly bool _hasDarkCurrentAdjustment;

        protected override bool HasSummarySection
        {
            get
            {
                return false;
            }
        }

        protected override string FrontPageTitle
        {
            get
            {
                return OsmanthusText.MaintenanceReportFrontPageTitle;
            }
        }

        protected override string ProcedureText
        {
            get
            {
                return OsmanthusText.MaintenanceReportProcedureText;
            }
        }

        /// <summary>
        /// The activity factory is optional; with null, _hasDarkCurrentAdjustment keeps its default
        /// false and the report never lists dark current adjustments.
        /// </summary>
        public OsmanthusMaintenanceReport(ICustomerReport customerReport, IActivityFactory activityFactory = null, string deviceName = "")
            : base(customerReport, deviceName)
        {
            if (activityFactory != null)
            {
                // An empty or whitespace-only display name counts the same as no display name.
                _hasDarkCurrentAdjustment = !string.IsNullOrWhiteSpace(activityFactory.GetActivityDisplayName(typeof (DarkCurrentAdjustmentActivity)));
            }
        }

        /// <summary>
        /// Builds the merged sections in report order. lastAsFoundIndex and lastAsLeftIndex map
        /// each test key to the index of its latest section in content, with a negative value
        /// meaning the test did not run. Every key looked up here must be present, because the
        /// dictionary indexer throws KeyNotFoundException on a missing key. The as-found, as-left
        /// and additional as-left sections are always added, even when empty. The middle sections
        /// are added only when they have children, and the as-left adjustments also need an
        /// additional as-left result.
        /// </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(
            ICustomerReportItem content,
            Dictionary<object, int> lastAsFoundIndex,
            Dictionary<object, int> lastAsLeftIndex)
        {
            // Sets to hold test types
            var instrumentStatusTestList =
                new List<OsmanthusTest>()
                {
                    OsmanthusTest.PhotometricNoiseNoRefFile,
                    OsmanthusTest.BaselineFlatness
                };

            // Collects the merged sections in the order they are added below; that order is the
            // order in the report.
            var sectionList = new List<Section>();

            // Merged As Found
            var asFoundSection = new Section("MergedTestResults", OsmanthusText.InstrumentStatusAsFound);
            // Yields the tables of each listed test that has a non-negative index, in list order,
            // with photometric noise tables retitled by UpdateTable.
            foreach (var asFoundItem in GetTableFromTestList(instrumentStatusTestList, content, lastAsFoundIndex))
            {
                // The loop variable is copied into a local because addChild takes its argument by
                // ref, and a foreach iteration variable cannot be passed by ref.
                var asFoundEntry = asFoundItem;
                asFoundSection.addChild(ref asFoundEntry);
            }
            sectionList.Add(asFoundSection);

            // History Export
            var historyExportSection = new Section("MergedTestResults", OsmanthusText.HistoryExportTitle);
            var parentHistoryExportSection = GetSectionUsingItemId(OsmanthusTest.HistoryExport.ToString());
            // This clears the title on the shared source section itself, not on a copy held by
            // this method.
            parentHistoryExportSection.setValue(string.Empty); // Remove the section title
            for (int i = 0; i < parentHistoryExportSection.getNoOfChildren(); i++)
            {
                var item = parentHistoryExportSection.getChild(i);
                // The exact type check means only plain Table children move across; text items or
                // subclasses of Table in the history export section are dropped.
                if (item.GetType() == typeof(Table))
                {
                    historyExportSection.addChild(ref item);
                }
            }
            // The section is kept only if at least one table was found, so a report with no
            // history export has no empty heading.
            if (historyExportSection.getNoOfChildren() > 0)
            {
                sectionList.Add(historyExportSection);
            }

            // Visual Checks and Cleaning
            var visualChecksAndCleaningSection = new Section("MergedTestResults", OsmanthusText.VisualChecksAndCleaningTitle);
            // Visual Checks
            var parentVisualChecksSection = GetSectionUsingItemId(OsmanthusTest.VisualChecks.ToString());
            parentVisualChecksSection.setValue(string.Empty); // Remove the section title
            for (int i = 0; i < parentVisualChecksSection.getNoOfChildren(); i++)
            {
                var item = parentVisualChecksSection.getChild(i);
                // Visual checks contribute only their Table children; any Text items, such as the
                // lamp condition read by IsLampReplaced, stay out of the merged section.
                if (item.GetType() == typeof (Table))
                {
                    visualChecksAndCleaningSection.addChild(ref item);
                }
            }
            // Visual Cleaning
            var parentCleaningSection = GetSectionUsingItemId(OsmanthusTest.Cleaning.ToString());
            parentCleaningSection.setValue(string.Empty); // Remove the section title
            // Unlike visual checks, every child of the cleaning section is moved, whatever its
            // type.
            for (int i = 0; i < parentCleaningSection.getNoOfChildren(); i++)
            {
                var item = parentCleaningSection.getChild(i);
                visualChecksAndCleaningSection.addChild(ref item);
            }
            // Kept when either the visual checks or the cleaning section contributed at least one
            // item.
            if (visualChecksAndCleaningSection.getNoOfChildren() > 0)
            {
                sectionList.Add(visualChecksAndCleaningSection);
            }

            // Functional Tests
            var functionalTestsSection = new Section("MergedTestResults", OsmanthusText.FunctionalTestsTitle);
            // IO Tests
            var parentIoTestSection = GetSectionUsingItemId(OsmanthusTest.FunctionalChecks.ToString());
            parentIoTestSection.setValue(string.Empty); // Remove the section title
            // All children of the functional checks section go into the functional tests section
            // unfiltered.
            for (int i = 0; i < parentIoTestSection.getNoOfChildren(); i++)
            {
                var item = parentIoTestSection.getChild(i);
                functionalTestsSection.addChild(ref item);
            }
            // Reset Lamp Usage
            var parentResetLampUsageSection = GetSectionUsingItemId(OsmanthusTest.ResetLampUsage.ToString());
            parentResetLampUsageSection.setValue(string.Empty); // Remove the section title
            for (int i = 0; i < parentResetLampUsageSection.getNoOfChildren(); i++)
            {
                var item = parentResetLampUsageSection.getChild(i);     // Should only be one item
                // Each child is retitled with the reset lamp usage name. The next line assumes the
                // child has at least one row, and that the row has at least one cell.
                item.setTitle(OsmanthusTableHelper.GetEnumStringName(OsmanthusTest.ResetLampUsage));
                // A single space rather than an empty string is written into the first cell of the
                // first row.
                item.getChild(0).getChild(0).setValue(" ");     // Blank title
                functionalTestsSection.addChild(ref item);
            }

            // Function Tests Control
            var usbInterfaceResultsTable = GetFunctionalTestsResultTable();
            // The USB interface table is added unconditionally. It carries a not-applicable block
            // when no USB A rows exist.
            functionalTestsSection.addChild(ref usbInterfaceResultsTable);

            // Compartment Tests Control
            var compartmentTestsResultsTable = GetCompartmentTestsResultTable();
            // The compartment table is added unconditionally, even when none of its tests produced
            // rows.
            functionalTestsSection.addChild(ref compartmentTestsResultsTable);

            // System Check Control
            var parentSystemCheckSection = GetSectionUsingItemId(OsmanthusTest.SystemCheck.ToString());
            parentSystemCheckSection.setValue(string.Empty); // Remove the section title
            for (int i = 0; i < parentSystemCheckSection.getNoOfChildren(); i++)
            {
                var item = parentSystemCheckSection.getChild(i);
                // System check items keep their content but lose their own titles, so they read as
                // part of the functional tests section.
                item.setTitle(string.Empty);
                functionalTestsSection.addChild(ref item);
            }

            if (functionalTestsSection.getNoOfChildren() > 0)
            {
                sectionList.Add(functionalTestsSection);
            }

            // Adjustments
            var adjustmentsList = new List<OsmanthusTest>()
            {
                    OsmanthusTest.DarkCurrentAdjustment,
                    OsmanthusTest.BaselineAdjustment
            };
            var adjustmentsSection = new Section("MergedTestResults", OsmanthusText.Adjustments);
            // Dark current rows appear only when _hasDarkCurrentAdjustment is true. A baseline
            // adjustment without results becomes a Not Performed row.
            var adjustmentsItem = GetAdjustmentResultTable(adjustmentsList);
            adjustmentsSection.addChild(ref adjustmentsItem);
            if (adjustmentsSection.getNoOfChildren() > 0)
            {
                sectionList.Add(adjustmentsSection);
            }

            // As Left
            var instrumentStatusAsLeftTestList =
                new List<OsmanthusTest>
                {
                        OsmanthusTest.PhotometricNoiseNoRefFile,
                        OsmanthusTest.BaselineFlatness
                };

            var asLeftSection = new Section("MergedTestResults", OsmanthusText.InstrumentStatusAsLeft);
            foreach (var asLeftItem in GetTableFromTestList(instrumentStatusAsLeftTestList, content, lastAsLeftIndex))
            {
                var asLeftEntry = asLeftItem;
                asLeftSection.addChild(ref asLeftEntry);
            }
            sectionList.Add(asLeftSection);

            // Also need Adjustment and Additional As Left for Dark Current and Baseline Adjustment if they occurred
            if (lastAsLeftIndex[OsmanthusTest.BaselineFlatnessAdditionalAsLeft] > -1 || lastAsLeftIndex[OsmanthusTest.PhotometricNoiseAdditionalAsLeft] > -1)
            {
                var asLeftAdjustmentsList = new List<OsmanthusTest>()
                {
                        OsmanthusTest.DarkCurrentAsLeftAdjustment,
                        OsmanthusTest.BaselineAsLeftAdjustment
                };
                var asLeftAdjustmentsSection = new Section("MergedTestResults", OsmanthusText.InstrumentStatusAdjustments);
                // Uses the as-left variants of the adjustments, filtered for dark current the same
                // way as the as-found adjustments.
                var asLeftAdjustmentsItem = GetAdjustmentResultTable(asLeftAdjustmentsList);
                asLeftAdjustmentsSection.addChild(ref asLeftAdjustmentsItem);
                if (asLeftAdjustmentsSection.getNoOfChildren() > 0)
                {
                    sectionList.Add(asLeftAdjustmentsSection);
                }
            }

            // Additional As Left
            var instrumentStatusAdditionalAsLeftTestList =
                new List<OsmanthusTest>
                {
                        OsmanthusTest.PhotometricNoiseNoRefFileAdditionalAsLeft,
                        OsmanthusTest.BaselineFlatnessAdditionalAsLeft
                };

            var additionalAsLeftSection = new Section("MergedTestResults", OsmanthusText.InstrumentStatusAdditionalAsLeft);
            // Additional as-left tests are looked up in the same lastAsLeftIndex map as the
            // as-left tests, under their own keys.
            foreach (var additionalAsLeftItem in GetTableFromTestList(instrumentStatusAdditionalAsLeftTestList, content, lastAsLeftIndex))
            {
                var additionalAsLeftEntry = additionalAsLeftItem;
                additionalAsLeftSection.addChild(ref additionalAsLeftEntry);
            }
            sectionList.Add(additionalAsLeftSection);

            return sectionList;
        }

        /// <summary>
        /// Gathers the children of the latest section for each test in testList, in list order and
        /// then child order. A test whose index is below zero contributes nothing. For example, if
        /// BaselineFlatness maps to index 7 and that content child holds two tables, both are
        /// returned titled with the BaselineFlatness display name. Photometric noise variants are
        /// passed to UpdateTable instead, which retitles only Table items.
        /// </summary>
        private List<ICustomerReportItem> GetTableFromTestList(List<OsmanthusTest> testList, ICustomerReportItem content, Dictionary<object, int> lastIndex)
        {
            var sectionItems = new List<ICustomerReportItem>();
            foreach (var testType in testList)
            {
                // A test missing from lastIndex throws KeyNotFoundException; a key mapped to -1 is
                // skipped.
                if (lastIndex[testType] >= 0)
                {
                    // Retrieve objects from the ContentItem section
                    ICustomerReportItem item = content.getChild(lastIndex[testType]);
                    for (int i = 0; i < item.getNoOfChildren(); i++)
                    {
                        ICustomerReportItem sectionItem = item.getChild(i);
                        if (testType == OsmanthusTest.PhotometricNoiseNoRefFile ||
                            testType == OsmanthusTest.PhotometricNoiseNoRefFileAdditionalAsLeft ||
                            testType == OsmanthusTest.PhotometricNoise ||
                            testType == OsmanthusTest.PhotometricNoiseAdditionalAsLeft)
                        {
                            UpdateTable(sectionItem, testType);
                        }
                        else
                        {
                            sectionItem.setTitle(OsmanthusTableHelper.GetEnumStringName(testType));
                        }
                        sectionItems.Add(sectionItem);
                    }
                }
            }
            return sectionItems;
        }

        /// <summary>
        /// Supplies the maintenance-specific XML generator that the base report uses to write the
        /// output file.
        /// </summary>
        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            return new OsmanthusMaintenanceReportXmlGenerator(filename, inReport);
        }

        //Not used for maint report
        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection)
        {
            return new Section("", "");
        }

        #region Public methods to get results

        /// <summary>
        /// Get the index of the last instance of a control from the ContentItem
        /// </summary>
        /// <param name="typeOfControl"></param>
        /// <returns></returns>
        protected int GetLastInstanceOfControlIndex(TypeOfControl typeOfControl)
        {
            // Linear scan over all content children that keeps overwriting the match, so the last
            // occurrence wins. For example, item ids [WorkflowSection, X, WorkflowSection] give 2.
            // The result is -1 when there is no match or ContentItem is null.
            if (ContentItem != null)
            {
                int noOfChildren = ContentItem.getNoOfChildren();
                int i = 0;
                int lastInstanceIndex = -1;
                for (; i < noOfChildren; i++)
                {
                    if (ContentItem.getChild(i).getItemId() == typeOfControl.ToString())
                    {
                        lastInstanceIndex = i;
                    }
                }
                return lastInstanceIndex;
            }
            return -1;
        }

        /// <summary>
        /// Use placeholder index from layout file. If not found, then return all test results
        /// </summary>
        /// <returns>A list of section's after last workflow control</returns>
        public Dictionary<object, Section> GetSectionsAfterLastWorkflowControl()
        {
            // For every value of TestTypeEnum, finds the last content child with a matching item
            // id that lies after the last workflow section. The search covers the whole content
            // when no workflow section exists. For example, with the last workflow section at
            // index 4, the search for each key runs from index 5 to the end. Each key gets an
            // entry: the matching Section, or null if nothing matched. The cast throws
            // InvalidCastException if the matched child is not a Section.
            var resultDictionary = new Dictionary<object, Section>();
            if (ContentItem != null)
            {
                int noOfChildren = ContentItem.getNoOfChildren();
                int i;
                int lastIndexSection = GetLastInstanceOfControlIndex(TypeOfControl.WorkflowSection);
                if (lastIndexSection < 0)
                {
                    i = 0;
                }
                else
                {
                    i = lastIndexSection + 1;
                }

                // Keys are the boxed enum values. The callers below cast them to OsmanthusTest,
                // which succeeds only if TestTypeEnum is that enum type.
                foreach (var key in Enum.GetValues(TestTypeEnum))
                {
                    var resultIndex = i;
                    var lastTestResultIndex = -1;
                    for (; resultIndex < noOfChildren; resultIndex++)
                    {
                        if (ContentItem.getChild(resultIndex).getItemId() == key.ToString())
                        {
                            lastTestResultIndex = resultIndex;
                        }
                    }
                    if (lastTestResultIndex > -1)
                    {
                        // Only the last match is kept, so an earlier run of the same test after
                        // the workflow control is ignored.
                        var testResultSection = (Section)ContentItem.getChild(lastTestResultIndex);
                        resultDictionary.Add(key, testResultSection);
                    }
                    else
                    {
                        resultDictionary.Add(key, null);
                    }
                }
            }
            return resultDictionary;
        }

        /// <summary>
        /// Get a list of file names that are used by test results after last workflow control
        /// </summary>
        /// <returns></returns>
        public List<string> GetConfigFileNamesUsedAfterLastWorkflowControl()
        {
            // Concatenates config file names over all found sections, in the dictionary's key
            // order. Except drops names already collected and repeats within the new batch, so
            // each name appears once, at its first occurrence.
            var fileNames = new List<string>();
            var testSectionCollection = GetSectionsAfterLastWorkflowControl();
            foreach (var testSection in testSectionCollection)
            {
                if (testSection.Value != null)
                {
                    fileNames.AddRange(GetResultsConfigFileNameFromSection(testSection.Value).Except(fileNames));
                }
            }

            return fileNames;
        }

        /// <summary>
        /// Get a list of csv file names that are used by test results after last workflow control
        /// </summary>
        /// <returns></returns>
        public Dictionary<OsmanthusTest, string> GetResultFileNamesAfterLastWorkflowControl()
        {
            // Every test key appears in the result; a test with no section after the last workflow
            // control maps to an empty string, not a missing key.
            var resultDictionary = new Dictionary<OsmanthusTest, string>();
            var testSectionCollection = GetSectionsAfterLastWorkflowControl();
            foreach (var testSection in testSectionCollection)
            {
                if (testSection.Value != null)
                {
                    resultDictionary.Add((OsmanthusTest)testSection.Key, GetResultsFileNameFromSection(testSection.Value));
                }
                else
                {
                    resultDictionary.Add((OsmanthusTest)testSection.Key, string.Empty);
                }
            }

            return resultDictionary;
        }

        /// <summary>
        /// Get a list of csv file names that are used by test result charts after last workflow control
        /// </summary>
        /// <returns></returns>
        public Dictionary<OsmanthusTest, List<string>> GetChartListFileNamesAfterLastWorkflowControl()
        {
            // Every test key appears; a test without a section maps to a new empty list, so
            // callers can iterate without null checks.
            var resultDictionary = new Dictionary<OsmanthusTest, List<string>>();
            var testSectionCollection = GetSectionsAfterLastWorkflowControl();
            foreach (var testSection in testSectionCollection)
            {
                if (testSection.Value != null)
                {
                    resultDictionary.Add((OsmanthusTest)testSection.Key, GetChartListFileNamesFromSection(testSection.Value));
                }
                else
                {
                    resultDictionary.Add((OsmanthusTest)testSection.Key, new List<string>());
                }
            }

            return resultDictionary;
        }
        #endregion

        #region Update tables

        /// <summary>
        /// Builds one table for the USB tests: a header row, then not-applicable rows if USB A has
        /// none, then the rows of USB A and USB B. expectedChildren is the cell count of the header
        /// row, and any result row with a different cell count is dropped. For example, with a
        /// three-cell header a four-cell row is skipped.
        /// </summary>
        private ICustomerReportItem GetFunctionalTestsResultTable()
        {
            var usbTests = new List<OsmanthusTest>() { OsmanthusTest.UsbA, OsmanthusTest.UsbB };
            // FunctionalTestsRunInInstrument | UsbInterface | Result
            var usbInterfaceResultsTable = TableBuilder.createTable(string.Empty, OsmanthusText.FunctionalTestsRunInInstrument, OsmanthusText.UsbInterfaceTests, OsmanthusText.Result);
            int expectedChildren = usbInterfaceResultsTable.getChild(0).getNoOfChildren();
            // First add a not applicable entry for the USBA if it has no results
            if (GetTableRowsFromTestResult(OsmanthusTest.UsbA).Count == 0)
            {
                var usbANaTable = OsmanthusTableHelper.GetUsbAInterfaceNaResultsTable();
                // Starts at index 1, so the first child of the helper table is not copied; only
                // its later rows are appended.
                for (int i = 1; i < usbANaTable.getNoOfChildren(); i++)
                {
                    var usbAItem = usbANaTable.getChild(i);
                    usbInterfaceResultsTable.addChild(ref usbAItem);
                }
            }
            foreach (var usbTableRow in GetTableRowsFromTestResults(usbTests))
            {
                if (expectedChildren == usbTableRow.getNoOfChildren())
                {
                    var usbItem = usbTableRow;
                    usbInterfaceResultsTable.addChild(ref usbItem);
                }
            }
            return usbInterfaceResultsTable;
        }

        /// <summary>
        /// Same shape as the USB table, but without a not-applicable fallback: a compartment test
        /// with no results adds no rows. Rows whose cell count differs from the header are dropped.
        /// </summary>
        private ICustomerReportItem GetCompartmentTestsResultTable()
        {
            var compartmentTests = new List<OsmanthusTest>()
            {
                    OsmanthusTest.BarcodeReader,
                    OsmanthusTest.LidSensor,
                    OsmanthusTest.SampleHolder
            };
            // Analysis Compartment Null result
            var compartmentTestsResultsTable =
                TableBuilder.createTable(string.Empty, string.Empty, OsmanthusText.AnalysisCompartmentTests, OsmanthusText.Result);
            int expectedChildren = compartmentTestsResultsTable.getChild(0).getNoOfChildren();
            foreach (var compartmentItem in GetTableRowsFromTestResults(compartmentTests))
            {
                if (expectedChildren == compartmentItem.getNoOfChildren())
                {
                    var compartItem = compartmentItem;
                    compartmentTestsResultsTable.addChild(ref compartItem);
                }
            }
            return compartmentTestsResultsTable;
        }

        /// <summary>
        /// Builds one table for the given adjustments in list order. For each adjustment section
        /// that has children, it copies the rows from index 1 of each child. For a section without
        /// children, it adds a single row naming the adjustment with Not Performed. Unlike the
        /// functional tables, copied rows are not checked against the header's cell count.
        /// </summary>
        private ICustomerReportItem GetAdjustmentResultTable(List<OsmanthusTest> adjustmentList)
        {
            // Adjustment Null result
            var adjustmentResultsTable =
                TableBuilder.createTable(string.Empty, string.Empty, OsmanthusText.Adjustment, OsmanthusText.Result);
            foreach (var adjustmentItem in adjustmentList)
            {
                // Skips an entry only when it is a dark current adjustment (as-found or as-left)
                // and the dark current activity is unavailable; all other adjustments always get
                // processed.
                if (!((adjustmentItem == OsmanthusTest.DarkCurrentAdjustment || adjustmentItem == OsmanthusTest.DarkCurrentAsLeftAdjustment)
                    && !_hasDarkCurrentAdjustment))
                {
                    var tableItem = GetSectionUsingItemId(adjustmentItem.ToString());
                    // With zero children the adjustment counts as not performed, and the else
                    // branch writes a placeholder row instead of leaving the adjustment out.
                    if (tableItem.getNoOfChildren() > 0)
                    {
                        for (int i = 0; i < tableItem.getNoOfChildren(); i++)
                        {
                            var firstChild = tableItem.getChild(i);
                            // Start at Second item with an index of 1, first column, as this is test, and is currently not shown in As Left
                            for (int j = 1; j < firstChild.getNoOfChildren(); j++)
                            {
                                var item = firstChild.getChild(j);
                                adjustmentResultsTable.addChild(ref item);
                            }
                        }
                    }
                    else
                    {
                        TableBuilder.addDataRowToTable(
                        (Table)adjustmentResultsTable, string.Empty, string.Empty, OsmanthusTableHelper.GetEnumStringName(adjustmentItem), OsmanthusText.NotPerformed);
                    }
                }
            }
            return adjustmentResultsTable;
        }

        /// <summary>
        /// Concatenates the rows of each listed test in list order; tests without rows simply add
        /// nothing.
        /// </summary>
        private List<ICustomerReportItem> GetTableRowsFromTestResults(List<OsmanthusTest> testList)
        {
            var sectionItems = new List<ICustomerReportItem>();
            foreach (var testType in testList)
            {
                sectionItems.AddRange(GetTableRowsFromTestResult(testType));
            }
            return sectionItems;
        }

        /// <summary>
        /// Flattens the rows of every child of the test's section into one list, skipping index 0
        /// of each child. A child with fewer than two children therefore contributes nothing. The
        /// returned items are the children obtained from the section.
        /// </summary>
        private List<ICustomerReportItem> GetTableRowsFromTestResult(OsmanthusTest test)
        {
            var sectionItems = new List<ICustomerReportItem>();
            var testSection = GetSectionUsingItemId(test.ToString());

            for (int i = 0; i < testSection.getNoOfChildren(); i++)
            {
                var firstChild = testSection.getChild(i);
                // Start at Second item with an index of 1, first column, as this is test
                // and has X, Y tolerance results
                for (int j = 1; j < firstChild.getNoOfChildren(); j++)
                {
                    sectionItems.Add(firstChild.getChild(j));
                }
            }
            return sectionItems;
        }

        /// <summary>
        /// Reports true when the visual checks section has a Text item with id
        /// LampIsInGoodCondition whose value equals the localized Replaced text. If several such
        /// items exist, the last one decides, and with none the result is false. Like the merge, it
        /// clears the section's title on the shared section as a side effect.
        /// </summary>
        public bool IsLampReplaced()
        {
            bool isLampReplaced = false;
            var visualCheckSection = GetSectionUsingItemId(OsmanthusTest.VisualChecks.ToString());
            visualCheckSection.setValue(string.Empty); // Remove the section title
            for (int i = 0; i < visualCheckSection.getNoOfChildren(); i++)
            {
                var item = visualCheckSection.getChild(i);
                if (item.GetType() == typeof(Text) && item.getItemId() == "LampIsInGoodCondition")
                {
                    isLampReplaced = item.getValue() == Balance.Properties.Text.Replaced;
                }
            }
            return isLampReplaced;
        }

        /// <summary>
        /// Returns the index of the last content child that is an activity result titled with the
        /// history-to-LIMS data control name, or -1 if there is none or ContentItem is null. For
        /// example, matching children at indices 3 and 9 give 9.
        /// </summary>
        protected override int GetAsLeftStartingIndex(int currentIndex)
        {
            if (ContentItem != null)
            {
                int noOfChildren = ContentItem.getNoOfChildren();
                int i = 0;
                int lastImportIndex = -1;
                for (; i < noOfChildren; i++)
                {
                    if (ContentItem.getChild(i).getItemId() == TypeOfControl.ActivityResult.ToString())
                    {
                        if (ContentItem.getChild(i).getTitle() == TypeOfDataControl.HistoryToLimsDataControl.ToString())
                        {
                            lastImportIndex = i;
                        }
                    }
                }
                return lastImportIndex;
            }
            return -1;
        }
        #endregion
        /// <summary>
        /// Only Table items are changed; any other item returns untouched. Photometric noise tables
        /// get the photometric noise name as their title. Their last child is titled Air for the
        /// no-reference-file variants and given the photometric noise title for the others. The
        /// table must have at least one child, since the last child is read at index count minus
        /// one.
        /// </summary>
        private void UpdateTable(ICustomerReportItem reportItem, OsmanthusTest testType)
        {
            if (reportItem.GetType() != typeof(Table))
            {
                return;
            }
            switch (testType)
            {
                case OsmanthusTest.PhotometricNoiseNoRefFile:
                case OsmanthusTest.PhotometricNoiseNoRefFileAdditionalAsLeft:
                    reportItem.setTitle(OsmanthusTableHelper.GetEnumStringName(OsmanthusTest.PhotometricNoise));
                    reportItem.getChild(reportItem.getNoOfChildren() - 1).setTitle(OsmanthusText.Air);
                    break;
                case OsmanthusTest.PhotometricNoise:
                case OsmanthusTest.PhotometricNoiseAdditionalAsLeft:
                    reportItem.setTitle(OsmanthusTableHelper.GetEnumStringName(OsmanthusTest.PhotometricNoise));
                    reportItem.getChild(reportItem.getNoOfChildren() - 1).setTitle(OsmanthusText.PhotometricNoiseTitle);
                    break;
                default:
                    break;
            }
        }
    }
}
