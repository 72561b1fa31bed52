/*
 * Adds measurement results to the maintenance report before its customer report entry is created.
 * It reads the current customer report to find the result file names written after the last
 * workflow control and checks their checksums in the certificate temp folder. It then turns each
 * file into a report section and deletes the file. Finally it reads the report again to copy the
 * next service date into Settings. A checksum failure stops the whole step before anything is
 * written.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.CreateCertificate
{
    public class CreateMaintenanceReportActivity : AnaNewDevicesCreateCertificateBaseActivity    
    {
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        public override string Name
        {
            get { return OsmanthusText.CreateMaintenanceReportTitle; }
        }

        public CreateMaintenanceReportActivity(ICustomerReportFileHandler customerReportFileHandler, CertificateSettings certificateSettings)
            : base(customerReportFileHandler, certificateSettings)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }

        protected override void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            var osmanthusMaintenanceReport = new CustomerReportXmlGenerators.OsmanthusMaintenanceReport(_customerReportFileHandler.GetActCustomerReport(), null, string.Empty);
            var resultFileNames = osmanthusMaintenanceReport.GetResultFileNamesAfterLastWorkflowControl();

            // A single failing checksum aborts the step: InitializeChecksumError is called, no
            // sections are added, and the next service date is left as it was.
            if (!PdkDbUtility.AreCheckSumsValid(resultFileNames.Values, CommonBaseConstants.CertificateTempPath))
            {
                InitializeChecksumError();
                return;
            }

            AddResultsInLastSection(resultFileNames);
            UpdateNextServiceDate();
        }

        /// <summary>
        /// Keys are the tests and values are file names relative to the certificate temp folder;
        /// entries with an empty file name are skipped.
        /// </summary>
        private void AddResultsInLastSection(Dictionary<BaseClasses.CustomerReportXmlGenerators.OsmanthusTest, string> resultsFileNamesInLastSection)
        {
            foreach (var item in resultsFileNamesInLastSection)
            {
                if (item.Value == string.Empty)
                {
                    continue;
                }

                var fullFileName = Path.Combine(CommonBaseConstants.CertificateTempPath, item.Value);
                // Besides the tables, this returns an ExecutorResult through the out parameter,
                // which is stored as text in the new section.
                var listOfItems = OsmanthusTableHelper.GetMeasurementResultsTables(item.Key, fullFileName, CertificateWorkflowSection.ContentSection, out ExecutorResult executorResult);

                var newSection = new CustomerReportFunctions.CustomerReportItems.Section(item.Key.ToString(), string.Empty, executorResult.ToString());

                foreach (var i in listOfItems)
                {
                    // The cast into a local of the exact interface type is needed because a ref
                    // argument must be a variable of the parameter's type.
                    var item2 = (CustomerReportFunctions.Interfaces.ICustomerReportItem)i;
                    newSection.addChild(ref item2);
                }

                _customerReportFileHandler.AddDataToFile(newSection);

                // The temporary result file is deleted only after its section is written, so a
                // failing write leaves it in place.
                File.Delete(fullFileName);
            }
        }

        private void UpdateNextServiceDate()
        {
            // Builds a fresh reader over the current customer report after the result sections
            // were added.
            var osmanthusMaintenanceReport = new CustomerReportXmlGenerators.OsmanthusMaintenanceReport(_customerReportFileHandler.GetActCustomerReport(), null, string.Empty);
            var nextServiceDateSection = osmanthusMaintenanceReport.GetNextServiceDateSection();

            // With no children the stored next service date stays unchanged; otherwise the first
            // child's value is used.
            if (nextServiceDateSection.getNoOfChildren() > 0)
            {
                Settings.NextServiceDate = nextServiceDateSection.getChild(0).getValue();
            }
        }
    }
}
