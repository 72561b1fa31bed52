/*
 * Reads an Osmanthus certificate report's content tree and groups its sections by test. The
 * per-section lookups (results file name, chart list, config file names) turn the GetSections
 * output into dictionaries keyed by OsmanthusTest, with an empty string or empty list where a test
 * has no section. The suspend lookups first split the top-level children into segments that start
 * after each workflow-control item. For each segment they find each test's section up to the next
 * data section and report its verdict or its tables.
 */
using System.Collections.Generic;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators
{
    public abstract class OsmanthusCertificateBaseReport : AnaNewDevicesCertificateBaseReport
    {
        /// <summary>
        /// Names the enum whose values GetWorkflowSections walks; each of its values becomes one
        /// key in the suspend dictionaries.
        /// </summary>
        protected override System.Type TestTypeEnum
        {
            get
            {
                return typeof(OsmanthusTest);
            }
        }

        public OsmanthusCertificateBaseReport(ICustomerReport customerReport, string deviceName) : base(customerReport, deviceName)
        {
        }

        #region GetResultsFileNames
        public Dictionary<OsmanthusTest, string> GetAsFoundResultsFileNames()
        {
            return GetResultsFileNames(CertificateWorkflowSection.AsFound);
        }

        public Dictionary<OsmanthusTest, string> GetAsLeftResultsFileNames()
        {
            return GetResultsFileNames(CertificateWorkflowSection.AsLeft);
        }

        /// <summary>
        /// One entry per key that GetSections returns; a null section maps to an empty string
        /// instead of being skipped, and each key is cast to OsmanthusTest.
        /// </summary>
        public Dictionary<OsmanthusTest, string> GetResultsFileNames(CertificateWorkflowSection workflowSection)
        {
            Dictionary<OsmanthusTest, string> resultsFilesNames = new Dictionary<OsmanthusTest, string>();
            Dictionary<object, Section> sections =  GetSections(workflowSection);
            foreach (KeyValuePair<object, Section> keyValuePair in sections)
            {     
                Section section = keyValuePair.Value;
                if (section != null)
                    resultsFilesNames.Add((OsmanthusTest)keyValuePair.Key, GetResultsFileNameFromSection(section));
                else                
                    resultsFilesNames.Add((OsmanthusTest)keyValuePair.Key, string.Empty);                
            }
            return resultsFilesNames;
        }
        #endregion

        #region GetChartListFileNames
        /// <summary>
        /// Same shape as GetResultsFileNames, with an empty list standing for a test that has no
        /// section.
        /// </summary>
        public Dictionary<OsmanthusTest, List<string>> GetChartListFileNames(CertificateWorkflowSection workflowSection)
        {
            Dictionary<OsmanthusTest, List<string>> chartListFileNames = new Dictionary<OsmanthusTest, List<string>>();
            Dictionary<object, Section> sections = GetSections(workflowSection);
            foreach (KeyValuePair<object, Section> keyValuePair in sections)
            {
                Section section = keyValuePair.Value;
                if (section != null)
                    chartListFileNames.Add((OsmanthusTest)keyValuePair.Key, GetChartListFileNamesFromSection(section));
                else
                    chartListFileNames.Add((OsmanthusTest)keyValuePair.Key, new List<string>());
            }
            return chartListFileNames;
        }
        #endregion

        /// <summary>
        /// Config file names per test, again with an empty list where the section is missing.
        /// </summary>
        public Dictionary<OsmanthusTest, List<string>> GetConfigFileNamesDictionary(CertificateWorkflowSection workflowSection)
        {
            Dictionary<OsmanthusTest, List<string>> configFilesNames = new Dictionary<OsmanthusTest, List<string>>();
            Dictionary<object, Section> sections = GetSections(workflowSection);
            foreach (KeyValuePair<object, Section> keyValuePair in sections)
            {
                Section section = keyValuePair.Value;
                if (section != null)
                    configFilesNames.Add((OsmanthusTest)keyValuePair.Key, GetResultsConfigFileNameFromSection(section));
                else
                    configFilesNames.Add((OsmanthusTest)keyValuePair.Key, new List<string>());
            }
            return configFilesNames;
        }

        /// <summary>
        /// One dictionary per workflow-control segment, in report order; a report with no segment
        /// starts yields an empty list.
        /// </summary>
        public List<Dictionary<object, ExecutorResult>> GetSuspendedResults()
        {
            List<Dictionary<object, ExecutorResult>> suspendedResultsList = new List<Dictionary<object, ExecutorResult>>();
            List<int> StartingIndexList = GetStartingIndexOfEachWorkflowControlSection();

            foreach (int index in StartingIndexList)
                suspendedResultsList.Add(GetResultsOfWorkflowSection(index));

            return suspendedResultsList;
        }

        /// <summary>
        /// Parallel to GetSuspendedResults: the same segments in the same order, but each
        /// dictionary holds result tables instead of verdicts.
        /// </summary>
        public List<Dictionary<object, ICustomerReportItem>> GetSuspendedResultsTables()
        {
            List<Dictionary<object, ICustomerReportItem>> suspendedResultsTablesList = new List<Dictionary<object, ICustomerReportItem>>();
            List<int> StartingIndexList = GetStartingIndexOfEachWorkflowControlSection();

            foreach (int index in StartingIndexList)
                suspendedResultsTablesList.Add(GetResultsTablesOfWorkflowSection(index));

            return suspendedResultsTablesList;
        }

        #region WorkflowControlSections
        /// <summary>
        /// Top-level children are split at each WorkflowControl item; a segment begins right after
        /// it, or one child further when a DataSection follows it. Example: children [A,
        /// WorkflowControl, DataSection, B, C] give starts 0 and 3; [A, WorkflowControl, B] give 0,
        /// then 2 after the loop.
        /// </summary>
        private List<int> GetStartingIndexOfEachWorkflowControlSection()
        {
            List<int> startingIndexes = new List<int>();
            if (ContentItem != null)
            {
                int startingIndex = 0;
                // The loop stops one child short of the end, so a start at the last child is
                // added after the loop; an empty report or one with a single child
                // yields no starting indexes.
                for (int i = startingIndex; i < ContentItem.getNoOfChildren() - 1; i++)
                {
                    // A start is recorded when the loop reaches it; a start at the last child is
                    // recorded after the loop, because the loop ends first.
                    if (i == startingIndex)
                        startingIndexes.Add(startingIndex);

                    // Only a WorkflowControl item moves the start; other children, including a
                    // DataSection on its own, leave it unchanged.
                    if (ContentItem.getChild(i).getItemId() == TypeOfControl.WorkflowControl.ToString())
                    {
                        startingIndex = i + 1;
                        
                        // getChild(i + 1) is always in range here because the loop stops at the
                        // second-to-last child.
                        if (ContentItem.getChild(startingIndex).getItemId() == TypeOfControl.DataSection.ToString()) 
                            startingIndex++;
                    }
                }
                // A start past the last child, as when the report ends with WorkflowControl then
                // DataSection, is not added.
                if (startingIndex > 0 && startingIndex == ContentItem.getNoOfChildren() - 1)
                    startingIndexes.Add(startingIndex);
            }
            return startingIndexes;
        }

        /// <summary>
        /// Maps each test to its verdict in the segment at startingIndex; GetExecutorResult turns
        /// the section's value text into an ExecutorResult, and a test with no section is reported
        /// as In_Process.
        /// </summary>
        private Dictionary<object, ExecutorResult> GetResultsOfWorkflowSection(int startingIndex)
        {
            Dictionary<object, ExecutorResult> results = new Dictionary<object, ExecutorResult>();
            Dictionary<object, Section> sections = GetWorkflowSections(startingIndex);           
            foreach (KeyValuePair<object, Section> keyValuePair in sections)
            {
                Section section = keyValuePair.Value;
                if (section != null)
                {
                    string value = section.getValue();
                    results.Add(keyValuePair.Key, GetExecutorResult(value));
                }
                else
                {
                    results.Add(keyValuePair.Key, ExecutorResult.In_Process);
                }
            }
            return results;
        }

        /// <summary>
        /// For each test type, looks from startingIndex up to the first DataSection child and takes
        /// the last child whose item id equals the test name; later matches overwrite earlier ones,
        /// and a test not found maps to null.
        /// </summary>
        private Dictionary<object, Section> GetWorkflowSections(int startingIndex)
        {
            Dictionary<object, Section> sections = new Dictionary<object, Section>();
            if (ContentItem != null)
            {
                foreach (object testType in System.Enum.GetValues(TestTypeEnum))
                {
                    int noOfChildren = ContentItem.getNoOfChildren();
                    int above = startingIndex;
                    int indexWillBeRemoved = -1;

                    for (int j = above; j < noOfChildren; j++)
                    {
                        if (ContentItem.getChild(j).getItemId() == testType.ToString())
                        {
                            indexWillBeRemoved = j;
                        }
                        if (ContentItem.getChild(j).getItemId() == TypeOfControl.DataSection.ToString())
                        {
                            break;
                        }
                    }
                    if (indexWillBeRemoved > -1)
                    {
                        // The cast throws InvalidCastException if the matching child is not a
                        // Section.
                        Section section = (Section)ContentItem.getChild(indexWillBeRemoved);
                        sections.Add(testType, section);
                    }
                    else
                    {
                        sections.Add(testType, null);
                    }
                }
            }
            return sections;
        }
        #endregion

        #region Suspend
        /// <summary>
        /// Collects, per test, the Table children of its section except one with id ReferenceUsed;
        /// because the key is the test, a second qualifying table in the same section makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<object, ICustomerReportItem> GetResultsTablesOfWorkflowSection(int startingIndex)
        {
            Dictionary<object, ICustomerReportItem> resultsTablesDictionary = new Dictionary<object, ICustomerReportItem>();
            Dictionary<object, Section> sections = GetWorkflowSections(startingIndex);
            foreach (KeyValuePair<object, Section> keyValuePair in sections)
            {
                // Tests without a section are left out here, unlike GetResultsOfWorkflowSection,
                // which reports them as In_Process.
                if (keyValuePair.Value != null)
                {
                    int noOfChildren = keyValuePair.Value.getNoOfChildren();
                    for (int i = 0; i < noOfChildren; i++)
                    {
                        Table table = keyValuePair.Value.getChild(i) as Table;
                        if (table != null && table.getItemId() != "ReferenceUsed")
                        {
                            resultsTablesDictionary.Add(keyValuePair.Key, table);
                        }
                    }
                }
            }

            return resultsTablesDictionary;
        }
        #endregion
    }
}
