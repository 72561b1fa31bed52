/*
 * Adds the maintenance run's as-found measurement results and its used configuration files to the
 * customer report, then copies the next service date into the settings. Before anything is
 * written, it checks the checksums of the as-found result and config files in the certificate temp
 * folder. A mismatch stops the step after InitializeChecksumError. A SevenDirectMaintenanceReport
 * generator built over the current customer report supplies the file names and the service date
 * section. Each result file is deleted once its section has been appended.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using System;
using System.Collections.Generic;
using System.IO;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.CreateCertificate
{
    public class CreateMaintenanceReportActivity : SevenDirectCreateCertificateBaseActivity
    {
        #region private fields
        /// <summary>
        /// The same handler is given to the base class; it is kept here to read the current report
        /// and append sections to it.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        #endregion
        #region public property overrides
        public override string Name
        {
            get { return AnaSevenText.CreateMaintenanceReportTitle; }
        }
        #endregion
        #region constructor
        public CreateMaintenanceReportActivity(ICustomerReportFileHandler customerReportFileHandler,
            CertificateSettings certificateSettings, CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication, ICore core)
            : base(customerReportFileHandler, certificateSettings, deviceCommunication, core)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }
        #endregion
        #region overrides
        protected override void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            // The generator is only read here, to learn which result and config files the tests
            // left in the report.
            var resultsFileNameGenerator = new CustomerReportXmlGenerators.CertificateReport.SevenDirectMaintenanceReport(_customerReportFileHandler.GetActCustomerReport(), "");
            var configFileNamesUsed = resultsFileNameGenerator.GetListOfConfigFilesUsed();
            var asFoundResultFileNames = resultsFileNameGenerator.GetAsFoundResultsFileNames();
            var asFoundConfigFileNames = resultsFileNameGenerator.GetAsFoundConfigFileNames();
            // Both checks must pass. If either fails, nothing is appended, and the executable's
            // completion handler later looks for a ChecksumError entry in the report's workflow
            // control section.
            if (!CommonBaseClasses.PdkDb.PdkDbUtility.AreCheckSumsValid(asFoundResultFileNames.Values, CommonBaseClasses.CommonBaseConstants.CertificateTempPath) ||
                !CommonBaseClasses.PdkDb.PdkDbUtility.AreCheckSumsValid(asFoundConfigFileNames, CommonBaseClasses.CommonBaseConstants.CertificateTempPath))
            {
                InitializeChecksumError();
                return;
            }
            AddMeasurementResults(asFoundResultFileNames);
            AddConfigFilesUsed(asFoundConfigFileNames, configFileNamesUsed);
            if (HasServiceDateActivity)
            {
                UpdateNextServiceDate();
            }
        }

        #endregion
        #region private helper methods
        private void AddMeasurementResults(Dictionary<SevenDirectTest, string> asFoundResultFileNames)
        {
            foreach (var measurementResultFileName in asFoundResultFileNames)
            {
                // Tests without a result file have an empty name and get no section.
                if (measurementResultFileName.Value == String.Empty) continue;
                var fullPath = Path.Combine(CommonBaseClasses.CommonBaseConstants.CertificateTempPath,
                    measurementResultFileName.Value);
                ExecutorResult executorResult;
                // The helper sets executorResult, and it becomes the section's result text.
                var tables = SevenDirectTableHelper.GetMeasurementResultsTables(measurementResultFileName.Key, fullPath,
                   CertificateWorkflowSection.ContentSection, out executorResult);
                var section = new Section(measurementResultFileName.Key.ToString(), "", executorResult.ToString());
                foreach (ICustomerReportItem tableArea in tables)
                {
                    // A foreach variable is read-only and can't be passed by ref, so each table is
                    // copied to a local first.
                    ICustomerReportItem area = tableArea;
                    section.addChild(ref area);
                }
                _customerReportFileHandler.AddDataToFile(section);
                // The file is deleted only after its section is appended; an exception before this
                // point leaves the file in the temp folder.
                File.Delete(fullPath);
            }
        }
        private void UpdateNextServiceDate()
        {
            var resultsFileNameGenerator = new CustomerReportXmlGenerators.CertificateReport.SevenDirectMaintenanceReport(_customerReportFileHandler.GetActCustomerReport(), "");
            var section = resultsFileNameGenerator.GetNextServiceDateSection();
            // With no children the setting keeps its old value; otherwise only child 0 is used,
            // even when the section has, say, two children.
            if (section.getNoOfChildren() > 0)
            {
                Settings.NextServiceDate = section.getChild(0).getValue();
            }
        }
        #endregion
    }
}
