/*
 * Before the customer report entry is created, this activity reads the file names of one workflow
 * section (as-found or as-left, chosen by the subclass) from the active report. It checks the
 * checksums of the results and config files in the certificate temp folder, then appends sections
 * to the report file in a fixed order: one section per test with result tables and chart pictures,
 * a ReferenceMaterial section built from unused config files, the list of config file names, and a
 * closing DataSection. Results must be read before AddConfigFilesUsed deletes the temp folder.
 * Subclasses supply WorkflowSection and TypeOfDataControl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.DefineNextSteps;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.SvgEmfConverter;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;
using LARSProperties = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.Report.DefineNextSteps
{
    public abstract class OsmanthusDefineNextStepsBaseActivity : AnaNewDevicesDefineNextStepsBaseActivity
    {
        #region Declaration
        /// <summary>
        /// The handler is passed to the base class and also kept here, where it reads the active
        /// report and appends every section this class builds.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        #endregion

        #region Properties
        /// <summary>
        /// Picks which workflow section's results, config and chart file names are read, and
        /// whether chart pictures get the AsFound or the AsLeft title.
        /// </summary>
        protected abstract CertificateWorkflowSection WorkflowSection { get; }
        /// <summary>
        /// Becomes the value of the DataSection written at the end of
        /// PerformAdditionalTaskBeforeCreatingCustomerReportEntry.
        /// </summary>
        protected abstract TypeOfDataControl TypeOfDataControl { get; }
        public override string Name => LARSProperties.OsmanthusText.DefineNextStepsTitle;
        #endregion

        #region Constructor
        public OsmanthusDefineNextStepsBaseActivity(IRecordService recordService, IDefineNextStepsList defineNextStepsList, ICustomerReportFileHandler customerReportFileHandler)
            : base(recordService, defineNextStepsList, customerReportFileHandler)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads all file names first, then checks the checksums of both the results and the config
        /// files. Nothing is added unless every file passes.
        /// </summary>
        protected override void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            // All file name lists come from this one snapshot of the report, taken before anything
            // is appended to it.
            OsmanthusCertificateReport certificateReport = new OsmanthusCertificateReport(_customerReportFileHandler.GetActCustomerReport(), "");
            Dictionary<OsmanthusTest, string> resultFileNamesDictionary = certificateReport.GetResultsFileNames(WorkflowSection);
            List<string> configFiles = certificateReport.GetConfigFileNames(WorkflowSection);
            List<string> listOfConfigFilesUsed = certificateReport.GetListOfConfigFilesUsed();
            Dictionary<OsmanthusTest, List<string>> chartListFileNamesDictionary = certificateReport.GetChartListFileNames(WorkflowSection);

            if (!PdkDbUtility.AreCheckSumsValid(resultFileNamesDictionary.Values, CommonBaseConstants.CertificateTempPath) ||
                !PdkDbUtility.AreCheckSumsValid(configFiles, CommonBaseConstants.CertificateTempPath))
            {
                // The error state is set before the throw, and no section has been appended at
                // this point.
                InitializeChecksumError();
                throw new Exception();
            }

            AddMeasurementResults(resultFileNamesDictionary, chartListFileNamesDictionary);
            AddConfigFilesUsed(configFiles, listOfConfigFilesUsed);
            // The DataSection is written last. It marks the end of this pause, so
            // GetWorkflowSections stops its forward scan there.
            AddListOfConfigFiles(configFiles);

            // The report reader finds the end of a pause by this item id, so it must match
            // TypeOfControl.DataSection exactly.
            Section dataSection = new Section(TypeOfControl.DataSection.ToString(), TypeOfDataControl.ToString());
            _customerReportFileHandler.AddDataToFile(dataSection);
        }

        private void AddMeasurementResults(Dictionary<OsmanthusTest, string> resultsFileNames, Dictionary<OsmanthusTest, List<string>> chartListFileNames)
        {
            foreach (KeyValuePair<OsmanthusTest, string> item in resultsFileNames)
            {
                // An empty name means GetResultsFileNames found no section for this test, so the
                // test gets no section and no file is deleted.
                if (item.Value != string.Empty)
                {

                    string filePath = Path.Combine(CommonBaseConstants.CertificateTempPath, item.Value);
                    ExecutorResult result;
                    // The out result becomes the section's value, which the report reader later
                    // turns back into an ExecutorResult for each test.
                    List<ICustomerReportItem> resultTables = OsmanthusTableHelper.GetMeasurementResultsTables(item.Key, filePath, WorkflowSection, out result);
                    // The section id is the test name, which is how GetWorkflowSections finds it
                    // again.
                    Section section = new Section(item.Key.ToString(), "", result.ToString());
                    foreach (ICustomerReportItem table in resultTables)
                    {
                        // foreach variables are read-only and cannot be passed by ref, so each
                        // table is copied into a local first.
                        ICustomerReportItem tableCopy = table;
                        section.addChild(ref tableCopy);
                    }
                    // The results file is loaded again here, before it is deleted further down.
                    var pdkdb = PdkDbUtility.LoadPdkDb(filePath);
                    // Only the first resource is checked for charts.
                    if (pdkdb.resources[0] is IOutputRecordWithCharts output)
                    {
                        var chartSectionRecords = output.chart_section_list;
                        // When there is no chart list, the section is written without charts
                        // and its file is deleted before moving to the next test.
                        if (chartSectionRecords == null)
                        {
                            _customerReportFileHandler.AddDataToFile(section);
                            File.Delete(filePath);
                            continue;
                        }
                        var pictureDataList = new List<PictureData>();
                        // The target size passed to the SVG-to-EMF conversion.
                        float imageSize = 336;
                        // Charts are added only when the file count equals the record count;
                        // otherwise an empty PictureTable is still added.
                        if (chartListFileNames[item.Key].Count == chartSectionRecords.Length)
                        {
                            for (int i = 0; i < chartListFileNames[item.Key].Count; i++)
                            {
                                var chartListFileName = chartListFileNames[item.Key][i];
                                // Record i's chart_src may appear at any position in the file
                                // list, and the file converted is still the i-th name.
                                if (chartListFileNames[item.Key].Contains(chartSectionRecords[i].chart_src))
                                {
                                    // Any section other than AsFound gets the AsLeft title.
                                    string title = WorkflowSection == CertificateWorkflowSection.AsFound ? LARSProperties.OsmanthusText.AsFound : LARSProperties.OsmanthusText.AsLeft;
                                    string description = "";
                                    string format = "emf";
                                    var emfData = SvgToEmfConverter.ConvertSvgFileToEmf(Path.Combine(OsmanthusConstants.GetCertificateTempChartPath(item.Key), chartListFileName),imageSize);
                                    pictureDataList.Add(new PictureData(title, description, emfData, format));
                                }
                            }
                        }
                        // The table is added even when pictureDataList is empty.
                        ICustomerReportItem pictures = new PictureTable("ChartEmfData", "", pictureDataList);
                        section.addChild(ref pictures);
                    }
                    _customerReportFileHandler.AddDataToFile(section);

                    // Each results file is removed once its section is written. The later
                    // recursive delete of the temp folder removes whatever is left.
                    File.Delete(filePath);
                }
            }
        }

        /// <summary>
        /// Writes the reference data of config files not yet used, then removes the temp folder.
        /// </summary>
        private void AddConfigFilesUsed(List<string> configFileNames, List<string> listOfConfigFilesUsed)
        {
            string tempFolderPath = CommonBaseConstants.CertificateTempPath;
            Section configFileUsedParentSection = new Section("ReferenceMaterial", LARSProperties.OsmanthusText.TestReferenceMaterial, "");

            // Creating the folder if it is missing means the recursive Directory.Delete below does
            // not throw when the folder is absent.
            if (!Directory.Exists(tempFolderPath))
                Directory.CreateDirectory(tempFolderPath);

            foreach (string configFileName in configFileNames)
            {
                // Config files already listed as used are skipped, so their reference data is not
                // added again.
                if (configFileName != string.Empty && !listOfConfigFilesUsed.Contains(configFileName))
                {
                    // Every table read from the config file goes under the one ReferenceMaterial
                    // parent section.
                    foreach (ICustomerReportItem table in OsmanthusTableHelper.GetConfigFileDataTable(Path.Combine(tempFolderPath, configFileName)))
                    {
                        ICustomerReportItem tableCopy = table;
                        configFileUsedParentSection.addChild(ref tableCopy);
                    }
                }
            }
            // The parent section is written even when no config file added a table.
            _customerReportFileHandler.AddDataToFile(configFileUsedParentSection);

            // Deletes the whole temp folder, including the results files. This is why it runs
            // after AddMeasurementResults and why nothing after this call can read the temp files.
            Directory.Delete(tempFolderPath, true);
        }

        private void AddListOfConfigFiles(List<string> configFileNames)
        {
            // The section's value is the activity's Result at this point, as a string.
            Section listOfConfigFile = new Section("ListOfConfigFilesUsed", Result.ToString());

            foreach (string configFileName in configFileNames)
            {
                if (configFileName != string.Empty)
                {
                    // Unlike AddConfigFilesUsed, names already listed as used are not filtered
                    // here, so every non-empty config name is listed.
                    ICustomerReportItem configFiles = new Text("", "", configFileName);
                    listOfConfigFile.addChild(ref configFiles);
                }
            }

            _customerReportFileHandler.AddDataToFile(listOfConfigFile);
        }
        #endregion
    }
}
