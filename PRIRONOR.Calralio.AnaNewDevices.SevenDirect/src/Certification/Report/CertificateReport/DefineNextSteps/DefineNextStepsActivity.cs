/*
 * Writes the as-found part of a 7Direct certification into the customer report before the
 * define-next-steps entry is created. The overridden hook reads the as-found result and
 * configuration file names from the current report and runs checksum checks on the certificate
 * temp folder. If both pass, it adds one section per result file, one section holding the tables
 * of all used configuration files, and a section listing the configuration file names, then runs
 * the base step. Tables from the inputs test are pulled out of the per-file sections and merged
 * into a single inputs section. The order matters: the config step deletes the whole temp folder,
 * so it must follow the result step.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DefineNextSteps
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using CommonBaseClasses;
    using CommonBaseClasses.Certification.CertificateReport.DefineNextSteps;
    using CommonBaseClasses.PdkDb;
    using WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
    using CustomerReportFunctions.CustomerReportItems;
    using CustomerReportFunctions.Interfaces;
    using Properties;
    using BaseClasses.CustomerReportXmlGenerators;
    using WorkflowBase.Report.DefineNextSteps;
    using Record;

    /// <summary>
    /// A activity to define next steps after a sensor has been checked.
    /// </summary>
    public class DefineNextStepsActivity : AnaNewDevicesDefineNextStepsBaseActivity
    {
        /// <summary>
        /// Same handler passed to the base class; used to read the current customer report and
        /// append sections.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        /// <summary>
        /// Gets the name.
        /// </summary>
        public override string Name
        {
            get { return AnaSevenText.DefineNextStepsTitle; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="defineNextStepsList">The define next steps list.</param>
        /// <param name="customerReportFileHandler">The customer report file handler.</param>
        public DefineNextStepsActivity(IRecordService recordService, IDefineNextStepsList defineNextStepsList, ICustomerReportFileHandler customerReportFileHandler)
            : base(recordService, defineNextStepsList, customerReportFileHandler)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Performs the AdditionalTask before creating customer report entry.
        /// </summary>
        protected override void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            var seven = new Activities.CustomerReportXmlGenerators.CertificateReport.SevenDirectCertificateReport(_customerReportFileHandler.GetActCustomerReport(), string.Empty);
            var asFoundResultsFileNames = seven.GetAsFoundResultsFileNames();
            var asFoundConfigFileNames = seven.GetAsFoundConfigFileNames();
            // If either check fails, the checksum error is set up and an exception ends the step,
            // so no section is written and the base step does not run.
            if (!PdkDbUtility.AreCheckSumsValid(asFoundResultsFileNames.Values, CommonBaseConstants.CertificateTempPath) || !PdkDbUtility.AreCheckSumsValid(asFoundConfigFileNames, CommonBaseConstants.CertificateTempPath))
            {
                InitializeChecksumError();
                throw new Exception();
            }

            AddAsFoundMeasurementResults(asFoundResultsFileNames);

            // Runs after the result files are read, since it deletes the whole temp folder; the
            // listing below only needs the names.
            AddConfigFilesUsed(asFoundConfigFileNames);

            AddListOfConfigFiles(asFoundConfigFileNames);

            base.PerformAdditionalTaskBeforeCreatingCustomerReportEntry();
        }

        /// <summary>
        /// Adds the measurement results result to the customer report as found section.
        /// </summary>
        /// <param name="asFoundResultsFileNames">The xml result file names.</param>
        private void AddAsFoundMeasurementResults(Dictionary<SevenDirectTest, string> asFoundResultsFileNames)
        {
            // Collects the data rows of every inputs-test table across all result files, to be
            // written as one combined section after the loop.
            var isPartOfInputTestTables = new List<ICustomerReportItem>();
            foreach(var fileName in asFoundResultsFileNames)
            {
                // Tests without a result file name are skipped.
                if(fileName.Value == string.Empty) continue;

                var resultFileName = Path.Combine(CommonBaseConstants.CertificateTempPath, fileName.Value);
                ExecutorResult result;
                var measurementResults = SevenDirectTableHelper.GetMeasurementResultsTables(fileName.Key, resultFileName, CertificateWorkflowSection.AsFound, out result);
                var measurementResultSection = new Section(fileName.Key.ToString(), string.Empty, result.ToString());
                foreach(var measurementResult in measurementResults)
                {
                    var tempTable = measurementResult;
                    if (SevenDirectTableHelper.IsTablePartOfInputsTest(tempTable))
                    {
                        // Only the rows after the first child are kept; the table itself is not
                        // added to the per-file section.
                        isPartOfInputTestTables.AddRange(GetTableRows(tempTable));
                        continue;
                    }
                    measurementResultSection.addChild(ref tempTable);
                }
                _customerReportFileHandler.AddDataToFile(measurementResultSection);
                File.Delete(resultFileName);
            }

            if(isPartOfInputTestTables.Count > 0)
            {
                var testName = SevenDirectTest.Inputs;

                // The section's test name follows the total row count: 2 rows give
                // InputsConductivity, 5 give InputsResistivity, and any other count keeps Inputs.
                // For example, a single table with 3 children yields 2 rows and so
                // InputsConductivity.
                if(isPartOfInputTestTables.Count == 2)
                {
                    testName = SevenDirectTest.InputsConductivity;
                }
                else if (isPartOfInputTestTables.Count == 5)
                {
                    testName = SevenDirectTest.InputsResistivity;
                }

                // Rows gathered from several files are put in item id order before the combined
                // table is built.
                isPartOfInputTestTables = isPartOfInputTestTables.OrderBy(x => x.getItemId()).ToList();

                var resultTable = SevenDirectTableHelper.GetMeasurementResultsTablesForSensorInputTest(isPartOfInputTestTables, CertificateWorkflowSection.AsFound);
                var section = new Section(testName.ToString(), string.Empty);
                section.addChild(ref resultTable);
                _customerReportFileHandler.AddDataToFile(section);
            }
        }

        /// <summary>
        /// Adds used configuration files to the customer report`s certificate section.
        /// </summary>
        /// <param name="asFoundConfigFileNames">List of configuration files used for the certification steps.</param>
        private void AddConfigFilesUsed(List<string> asFoundConfigFileNames)
        {
            var tempPath = CommonBaseConstants.CertificateTempPath;
            var configFilesToolsUsedSection = new Section("Certification Tools", AnaSevenText.CertificationToolsTitle, string.Empty);
            if (!Directory.Exists(tempPath))
            {
                // The folder is created if missing so that the recursive delete at the end finds
                // it even when no file was placed there.
                Directory.CreateDirectory(tempPath);
            }

            foreach (var configEntry in asFoundConfigFileNames)
            {
                // Empty names are skipped; each remaining file may add several tables to the one
                // section.
                if (configEntry == string.Empty) continue;
                var configTables = SevenDirectTableHelper.GetConfigFileDataTable(Path.Combine(tempPath, configEntry));

                foreach (var configTable in configTables)
                {
                    var dataTable = configTable;
                    configFilesToolsUsedSection.addChild(ref dataTable);
                }
            }
            _customerReportFileHandler.AddDataToFile(configFilesToolsUsedSection);
            // Removes the temp folder and everything in it, including any files that this step and
            // earlier steps left there.
            Directory.Delete(tempPath, true);
        }

        /// <summary>
        /// Adds list of configuration files to the customer report`s beginning as found section.
        /// </summary>
        /// <param name="asFoundConfigFileNames">List of configuration files used for the certification steps</param>
        private void AddListOfConfigFiles(List<string> asFoundConfigFileNames)
        {
            // The section carries the activity's current Result as text; each non-empty file name
            // becomes a Text child.
            var listOfConfigFilesToolUsedSection = new Section("ListOfConfigFilesUsed", Result.ToString());
            foreach (var fileId in asFoundConfigFileNames)
            {
                if (fileId == string.Empty) continue;
                ICustomerReportItem configData = new Text(string.Empty, string.Empty, fileId);
                listOfConfigFilesToolUsedSection.addChild(ref configData);
            }
            _customerReportFileHandler.AddDataToFile(listOfConfigFilesToolUsedSection);
        }

        /// <summary>
        /// Gets the rows of the <paramref name="table"/>.
        /// </summary>
        /// <param name="table">The table whose rows are read.</param>
        /// <returns>A list of ICustomerReportItem</returns>
        private List<ICustomerReportItem> GetTableRows(ICustomerReportItem table)
        {
            var rowList = new List<ICustomerReportItem>();

            // Child 0 is skipped: a table with 3 children yields children 1 and 2, and a table
            // with 0 or 1 child yields an empty list.
            var totCntRows = table.getNoOfChildren();
            if (table.getNoOfChildren() > 1)
            {
                for (int i = 1; i < totCntRows; i++)
                {
                    rowList.Add(table.getChild(i));
                }
            }
            
            return rowList;
        }
    }
}
