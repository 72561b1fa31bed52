/*
 * Adds the as-left data of a 7Direct certification to the customer report just before its
 * certificate entry is created. The overridden hook reads the as-left result and configuration
 * file names from the current report and checks both sets against the files in the certificate
 * temp folder. If either check fails, it flags a checksum error and stops. Otherwise each result
 * file becomes one report section and is then deleted, and the used configuration files are added
 * through the base class. When a service date step exists, the next service date is also copied
 * from the report into the settings.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.CreateCertificate
{
    using System.Collections.Generic;
    using System.IO;
    using BaseClasses.CreateCertificate;
    using CommonBaseClasses;
    using CommonBaseClasses.Certification.CertificateReport.CreateCertificate;
    using CommonBaseClasses.DeviceCommunication;
    using CommonBaseClasses.PdkDb;
    using WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
    using BaseClasses.CustomerReportXmlGenerators;
    using CustomerReportFunctions.CustomerReportItems;
    using WorkflowBase.Report.CreateCertificate;
    using Properties;

    /// <summary>
    /// Custom workflow activity to create a 7Direct Certificate.
    /// </summary>
    public class CreateCertificateActivity : SevenDirectCreateCertificateBaseActivity
    {
        /// <summary>
        /// Same handler given to the base class; used here to read the current customer report and
        /// to append sections to it.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="customerReportFileHandler">The customer report file handler.</param>
        /// <param name="certificateSettings">The certificate settings.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <param name="core">The core.</param>
        public CreateCertificateActivity(ICustomerReportFileHandler customerReportFileHandler, CertificateSettings certificateSettings,
            IDeviceCommunication deviceCommunication, ICore core)
            : base(customerReportFileHandler, certificateSettings, deviceCommunication, core)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Performs the AdditionalTask before creating customer report entry.
        /// </summary>
        protected override void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            var seven = new Activities.CustomerReportXmlGenerators.CertificateReport.SevenDirectCertificateReport(_customerReportFileHandler.GetActCustomerReport(), string.Empty);
            var asLeftResultsFileNames = seven.GetAsLeftResultsFileNames();
            var asLeftConfigFileNames = seven.GetAsLeftConfigFileNames();
            var configFilesUsedValue = seven.GetListOfConfigFilesUsed();
            
            // Both checks must pass; on failure nothing is written to the report and no temp file
            // is deleted by this method.
            if(!PdkDbUtility.AreCheckSumsValid(asLeftResultsFileNames.Values, CommonBaseConstants.CertificateTempPath) || !PdkDbUtility.AreCheckSumsValid(asLeftConfigFileNames, CommonBaseConstants.CertificateTempPath))
            {
                InitializeChecksumError();
                return;
            }

            AddAsLeftMeasurementResults(asLeftResultsFileNames);
            AddConfigFilesUsed(asLeftConfigFileNames, configFilesUsedValue);
            if (HasServiceDateActivity)
                UpdateNextServiceDate();
        }

        private void AddAsLeftMeasurementResults(Dictionary<SevenDirectTest, string> asLeftResultsFileNames)
        {
            foreach(var fileName in asLeftResultsFileNames)
            {
                // Tests with no result file name have an empty value and are skipped.
                if(fileName.Value == string.Empty) continue;

                var resultFileName = Path.Combine(CommonBaseConstants.CertificateTempPath, fileName.Value);
                ExecutorResult result;
                var measurementResults =
                    SevenDirectTableHelper.GetMeasurementResultsTables(fileName.Key, resultFileName,
                        CertificateWorkflowSection.AsLeft, out result);
                var measurementResultSection = new Section(fileName.Key.ToString(), string.Empty, result.ToString());
                foreach(var measurementResult in measurementResults)
                {
                    // Copied to a local because addChild takes the table by ref, and a foreach
                    // iteration variable cannot be passed by ref.
                    var tempTable = measurementResult;
                    // Tables belonging to the inputs test are left out of the as-left section.
                    if (!SevenDirectTableHelper.IsTablePartOfInputsTest(tempTable))
                    {
                        measurementResultSection.addChild(ref tempTable);
                    }
                }
                _customerReportFileHandler.AddDataToFile(measurementResultSection);
                // The result file is removed once its section has been written to the report.
                File.Delete(resultFileName);
            }
        }


        private void UpdateNextServiceDate()
        {
            var certReport = 
                new Activities.CustomerReportXmlGenerators.CertificateReport.SevenDirectMaintenanceReport(_customerReportFileHandler.GetActCustomerReport(), string.Empty);
            var nextServiceDateDataItem = certReport.GetNextServiceDateSection();
            // With no child in the next service date section, Settings.NextServiceDate keeps its
            // old value; otherwise it takes the first child's value.
            if(nextServiceDateDataItem.getNoOfChildren() > 0)
                Settings.NextServiceDate = nextServiceDateDataItem.getChild(0).getValue();
        }
    }
}
