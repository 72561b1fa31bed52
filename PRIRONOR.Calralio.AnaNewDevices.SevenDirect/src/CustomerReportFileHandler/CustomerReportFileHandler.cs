/*
 * Builds, exports and stores the SevenDirect customer report XML for the requested report type.
 * The certificate and maintenance paths run the same sequence: wrap the current customer report in
 * the matching SevenDirect report, attach the signature file and device information, generate the
 * XML at the finalized path, export it, then call DeleteFile for that type. Only the certificate
 * path also hands the extra with-inputs-test file to the certificate report store manager, just
 * before the delete. The device model name is read once from the core's active connection and used
 * by both paths.
 */
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportFileHandler;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportFileHandler
{
    public class CustomerReportFileHandler : CustomerReportBaseFileHandler
    {
        private readonly ISevenDirectCertificateReportStoreManager _storeManager;
        private readonly ICore _core;

        public CustomerReportFileHandler(ICore core, DSM.Arm.V1.IArmService armService,
            ISevenDirectCertificateReportStoreManager storeManager)
            : base(core, armService)
        {
            _core = core;
            _storeManager = storeManager;
        }

        public override async Task CreateDefReportXmlAsync(TypeOfReport typeOfReport)
        {
            // Null-conditional access gives null when there is no connection or no device
            // identification, and that null is passed on as the report's device name.
            string deviceName = _core.Connection?.DeviceIdentification?.ModelName;

            // Only Cert and Maintenance are handled; any other report type falls through the
            // switch and the method completes without generating anything.
            switch (typeOfReport)
            {
                case TypeOfReport.Cert:
                    
                    var sevenDirectReport = new SevenDirectCertificateReport(customerReport: GetActCustomerReport(), deviceName: deviceName);
                    // The signature file and device information are awaited and set on the report
                    // before GenerateReport writes it.
                    sevenDirectReport.UpdateSignatureFile(await GetSignatureFile());
                    sevenDirectReport.UpdateDeviceInformation(await GetDeviceInformation());
                    
                    sevenDirectReport.GenerateReport(GetFinalizedReportPath());
                    
                    // Export starts only after the XML has been written at the finalized path.
                    await ExportReportAsync();

                    // Uses the same path derivation the certificate report applies when it writes
                    // its second file, so a finalized path of Out\Cert.xml gives
                    // Out\pHLabCalCertWithInputsTest.xml.
                    var finalReportPathWithInputsTest =
                        sevenDirectReport.GetFinalizedReportWithInputsTestPath(GetFinalizedReportPath());

                    // An empty string means the fixed file name could not be put into the path, so
                    // nothing is stored.
                    if (finalReportPathWithInputsTest != string.Empty)
                    {
                        _storeManager.StoreCertificateReport(finalReportPathWithInputsTest);
                    }
                    
                    // DeleteFile runs only after both the export and the store step have finished.
                    DeleteFile(TypeOfReport.Cert);
                    
                    break;

                case TypeOfReport.Maintenance:
                    
                    // The maintenance report has no with-inputs-test copy, so this path never
                    // calls the store manager.
                    var sevenDirectMaintenanceReport = new SevenDirectMaintenanceReport(customerReport: GetActCustomerReport(), deviceName: deviceName);
                    sevenDirectMaintenanceReport.UpdateSignatureFile(await GetSignatureFile());
                    sevenDirectMaintenanceReport.UpdateDeviceInformation(await GetDeviceInformation());
                    
                    sevenDirectMaintenanceReport.GenerateReport(GetFinalizedReportPath());
                    
                    await ExportReportAsync();
                    
                    DeleteFile(TypeOfReport.Maintenance);
                    break;
            }
        }
    }
}
