/*
 * Shapes the SevenDirect calibration certificate. It merges the last as-found and as-left results
 * of each test type into one Certification Measurements section. After the main XML is written, it
 * writes a second file, pHLabCalCertWithInputsTest.xml, in which input-test tables tagged
 * DoNotInclude are retagged for export. It also splits the content item into workflow segments,
 * each starting after a Picture and an optional Header, and collects the Inputs,
 * InputsConductivity and InputsResistivity sections of each segment. Segment starts come from
 * GetStartingIndexOfEachWorkflowControlSection, the per-test lookup from GetWorkflowSections, and
 * the input filter from GetResultsTablesOfWorkflowSection.
 */
using System.Collections.Generic;
using System.IO;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport
{
    public class SevenDirectCertificateReport : SevenDirectCertificateBaseReport
    {
        public SevenDirectCertificateReport(ICustomerReport customerReport, string deviceName = "") : base(customerReport,
            deviceName)
        {
        }

        /// <summary>
        /// Builds one Certification Measurements section by walking the test types in enum order; a
        /// negative index in either dictionary means that test has no as-found or as-left section
        /// in content. The returned list always holds exactly one section, even when no test
        /// contributed any children.
        /// </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content,
            Dictionary<object, int> lastAsFoundIndex, Dictionary<object, int> lastAsLeftIndex)
        {
            var sectionList = new List<Section>();

            var additionalParameterCheckCertSection = new Section("Certification Measurements",
                AnaSevenText.CertificationMeasurementsTitle);

            foreach (object testType in System.Enum.GetValues(TestTypeEnum))
            {
                var asFoundAndAsLeftWasAdded = false;

                // Children of the last as-found section are copied as they are, keeping their
                // titles and ids.
                if (lastAsFoundIndex[testType] >= 0)
                {
                    var asFoundSection = content.getChild(lastAsFoundIndex[testType]);

                    for (var itemIndex2 = 0; itemIndex2 < asFoundSection.getNoOfChildren(); itemIndex2++)
                    {
                        var child = asFoundSection.getChild(itemIndex2);
                        additionalParameterCheckCertSection.addChild(ref child);
                    }

                    asFoundAndAsLeftWasAdded = true;
                }

                // As-left results are merged for every test except the three input tests, whose
                // as-left tables are never added here.
                if (lastAsLeftIndex[testType] >= 0 &&
                    !testType.Equals(SevenDirectTest.Inputs) &&
                    !testType.Equals(SevenDirectTest.InputsConductivity) &&
                    !testType.Equals(SevenDirectTest.InputsResistivity))
                {
                    var asLeftSection = content.getChild(lastAsLeftIndex[testType]);

                    for (var itemIndex2 = 0; itemIndex2 < asLeftSection.getNoOfChildren(); itemIndex2++)
                    {
                        var tempAsLeftCustomerReportItem = asLeftSection.getChild(itemIndex2);
                        // Each as-left child is retitled and re-identified so it stays apart from
                        // its as-found counterpart: the as-found title suffix becomes the as-left
                        // suffix, and any AsFound text in the item id becomes AsLeft.
                        tempAsLeftCustomerReportItem.setTitle(tempAsLeftCustomerReportItem.getTitle()
                            .Replace(AnaSevenText.AsFoundTableTitleSuffix, AnaSevenText.AsLeftTableTitleSuffix));
                        tempAsLeftCustomerReportItem.setItemId(tempAsLeftCustomerReportItem.getItemId().Replace(
                            CertificateWorkflowSection.AsFound.ToString(), CertificateWorkflowSection.AsLeft.ToString()));
                        additionalParameterCheckCertSection.addChild(ref tempAsLeftCustomerReportItem);
                    }

                    asFoundAndAsLeftWasAdded = true;
                }

                // The constant USP verification table follows the Usp645 results only when at
                // least one of its as-found or as-left sections was copied.
                if (testType.Equals(SevenDirectTest.Usp645) && asFoundAndAsLeftWasAdded)
                {
                    var verificationTable = SevenDirectTableHelper.GetUspVerificationTableConstantTable();

                    additionalParameterCheckCertSection.addChild(ref verificationTable);
                }
            }

            sectionList.Add(additionalParameterCheckCertSection);

            return sectionList;
        }

        /// <summary>
        /// Returns one dictionary per workflow segment, in segment order. Each dictionary maps an
        /// input test type to its section; input tests with no section in that segment are left
        /// out, and so are all other test types. With no content item the list is empty.
        /// </summary>
        public List<Dictionary<object, ICustomerReportItem>> GetSuspendedResultsTables()
        {
            var resultTables = new List<Dictionary<object, ICustomerReportItem>>();

            var startingIndexes = GetStartingIndexOfEachWorkflowControlSection();

            foreach (var index in startingIndexes)
            {
                resultTables.Add(GetResultsTablesOfWorkflowSection(index));
            }

            return resultTables;
        }

        /// <summary>
        /// Example: content children Table, Picture, Header, Table, Picture, Table (count 6). Index
        /// 0 is recorded on the first pass. The Picture at 1 and the Header at 2 move the start to
        /// 3, which is recorded when the loop reaches it. The Picture at 4 moves the start to 5,
        /// the last child, which is added after the loop, giving 0, 3, 5. An empty content item
        /// gives an empty list, and a single child gives just 0.
        /// </summary>
        private List<int> GetStartingIndexOfEachWorkflowControlSection()
        {
            var startingIndexes = new List<int>();

            if (ContentItem != null)
            {
                var lastResultsIndex = 0;

                // A start index is recorded when the loop reaches it. A start on the last child, such
                // as a Header after a Picture, lies past the loop and is added after it.
                for (int lastIndex = ContentItem.getNoOfChildren() - 1, i = lastResultsIndex; i < lastIndex; i++)
                {
                    if (i == lastResultsIndex)
                    {
                        startingIndexes.Add(lastResultsIndex);
                    }

                    if (ContentItem.getChild(i).getItemId() != TypeOfControl.Picture.ToString()) continue;

                    lastResultsIndex = i + 1; //Start of the Results

                    // The loop stops before the last child, so i + 1 is always a valid child index
                    // here.
                    if (ContentItem.getChild(lastResultsIndex).getItemId() == TypeOfControl.Header.ToString())
                    {
                        lastResultsIndex++; //Set the index to the start of the table if there is a Heading
                    }
                }

                if (lastResultsIndex == ContentItem.getNoOfChildren() - 1)
                {
                    startingIndexes.Add(lastResultsIndex);
                }
            }

            return startingIndexes;
        }

        /// <summary>
        /// Narrows one segment's per-test lookup to the Inputs, InputsConductivity and
        /// InputsResistivity sections that were actually found; null entries and every other test
        /// type are dropped.
        /// </summary>
        private Dictionary<object, ICustomerReportItem> GetResultsTablesOfWorkflowSection(int startingIndex)
        {
            var resultsTableInWorkedFlowSection = new Dictionary<object, ICustomerReportItem>();
            var resultsFromWorkflowSection = GetWorkflowSections(startingIndex);

            foreach (var resultItem in resultsFromWorkflowSection)
            {
                if (resultItem.Value != null)
                {
                    if (((SevenDirectTest) resultItem.Key == SevenDirectTest.Inputs) ||
                        ((SevenDirectTest) resultItem.Key == SevenDirectTest.InputsConductivity) ||
                        ((SevenDirectTest) resultItem.Key == SevenDirectTest.InputsResistivity))
                    {
                        resultsTableInWorkedFlowSection.Add(resultItem.Key, resultItem.Value);
                    }
                }
            }

            return resultsTableInWorkedFlowSection;
        }

        /// <summary>
        /// For each test type, scans forward from startingIndex and keeps the last child whose item
        /// id equals the test type's name. The scan for that test stops at the first Header child,
        /// so it never reads into the next segment. Every test type gets an entry, which is null
        /// when no match came before the Header or the end of content. With no content item the
        /// dictionary is empty.
        /// </summary>
        private Dictionary<object, ICustomerReportItem> GetWorkflowSections(int startingIndex)
        {
            var listOfWorkflowSections = new Dictionary<object, ICustomerReportItem>();

            if (ContentItem != null)
            {
                foreach (object testType in System.Enum.GetValues(TestTypeEnum))
                {
                    var contentChildCount = ContentItem.getNoOfChildren();
                    var sectionStartIndex = startingIndex;
                    var sectionIndex = -1;

                    for (; sectionStartIndex < contentChildCount; sectionStartIndex++)
                    {
                        if (ContentItem.getChild(sectionStartIndex).getItemId() == testType.ToString())
                        {
                            sectionIndex = sectionStartIndex; //Section type found
                        }

                        if (ContentItem.getChild(sectionStartIndex).getItemId() == TypeOfControl.Header.ToString())
                        {
                            break;
                        }
                    }

                    if (sectionIndex > -1)
                    {
                        //Section found
                        var section = (Section) ContentItem.getChild(sectionIndex);
                        listOfWorkflowSections.Add(testType, section);
                    }
                    else
                    {
                        //Section not Found
                        listOfWorkflowSections.Add(testType, null);
                    }
                }
            }

            return listOfWorkflowSections;
        }

        /// <summary>
        /// Runs with the path of the main certificate XML. In inReport's main content it checks
        /// child 3, and if that child is the Certification Measurements section, it renames each
        /// child tagged DoNotInclude to InputsTestForExport. The nine-column DoNotInclude check in
        /// SevenDirectCertificateTableSerializer then no longer matches those tables. The method
        /// then writes a second XML, in the same directory, from _defCustomerReport. If the content
        /// index, the MainContent_Id or the child-count check fails, the retagging is skipped, but
        /// the second file is still written.
        /// </summary>
        protected override void PerformAdditionalTaskAfterGeneratingReport(string path, ICustomerReport inReport)
        {
            if (inReport.getNoOfChildren() > CustomerReport.Contentindex)
            {
                var mainContentSection = inReport.getChild(CustomerReport.Contentindex);

                // Child 3 is the fixed position where the Certification Measurements section is
                // expected, and the count check keeps that index in range.
                if (mainContentSection.getItemId() == "MainContent_Id" && mainContentSection.getNoOfChildren() > 3)
                {
                    var certificationMeasurements = mainContentSection.getChild(3);

                    if (certificationMeasurements.getItemId() == "Certification Measurements")
                    {
                        var certificationMeasurementsNoOfChildren = certificationMeasurements.getNoOfChildren();

                        for (var childrenIndex = 0;
                            childrenIndex < certificationMeasurementsNoOfChildren;
                            childrenIndex++)
                        {
                            var certificationMeasurementsChild = certificationMeasurements.getChild(childrenIndex);

                            if (certificationMeasurementsChild.getItemId() == "DoNotInclude")
                            {
                                certificationMeasurementsChild.setItemId("InputsTestForExport");
                            }
                        }
                    }
                }
            }

            var overwriteReportReportPath = GetFinalizedReportWithInputsTestPath(path);

            GetXmlGenerator(filename: overwriteReportReportPath, inReport: _defCustomerReport).generateReport();
        }

        /// <summary>
        /// Replaces the file name in the given path with the fixed name
        /// pHLabCalCertWithInputsTest.xml and keeps the directory, so Out\Cert.xml becomes
        /// Out\pHLabCalCertWithInputsTest.xml. String.Replace changes every occurrence of the file
        /// name text in the path, not only the last segment. An empty string is returned when the
        /// result lacks the fixed name, and callers treat that as no file.
        /// </summary>
        public string GetFinalizedReportWithInputsTestPath(string finalizedReportPath)
        {
            var reportName = Path.GetFileName(finalizedReportPath);
            var reportPathWithInput =
                finalizedReportPath.Replace(reportName, "pHLabCalCertWithInputsTest.xml");

            //Was not able to replace
            if (!reportPathWithInput.Contains("pHLabCalCertWithInputsTest.xml"))
            {
                return string.Empty;
            }

            return reportPathWithInput;
        }
    }
}
