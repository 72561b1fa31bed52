/*
 * Builds the certificate or maintenance report for an Osmanthus device by supplying the signature
 * file and the device information, writing the report to the finalized path and exporting it. A
 * certificate report is also stored through the certificate store manager. After export the
 * handler deletes the working file of the report type. Any other report type does nothing.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.DataManager;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportFileHandler;
using System;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportFileHandler
{
    public class CustomerReportFileHandler : CustomerReportBaseFileHandler
    {
        readonly IOsmanthusCertificateReportStoreManager _storeManager;
        readonly IActivityFactory _activityFactory;
        readonly ICore _core;

        /// <summary>
        /// None of the arguments are null-checked here, so a null store manager or activity factory
        /// only fails when a report of that type is created.
        /// </summary>
        public CustomerReportFileHandler(ICore core, IArmService armService, IOsmanthusCertificateReportStoreManager storeManager, IActivityFactory activityFactory) : base(core, armService)
        {
            _core = core;
            _storeManager = storeManager;
            _activityFactory = activityFactory;
        }

        public override async Task CreateDefReportXmlAsync(TypeOfReport typeOfReport)
        {
            // The device name is null when there is no connection or no device identification, and
            // it is passed to the report unchanged.
            var deviceName = _core.Connection?.DeviceIdentification?.ModelName;

            switch (typeOfReport)
            {
                case TypeOfReport.CertificateFsk:
                    {
                        var cr = new OsmanthusCertificateReport(GetActCustomerReport(), deviceName);
                        cr.UpdateSignatureFile(await GetSignatureFile());
                        cr.UpdateDeviceInformation(await GetDeviceInformation());
                        cr.GenerateReport(GetFinalizedReportPath());
                        await ExportReportAsync();

                        // Storing happens after the export, from the same finalized path the
                        // report was written to.
                        _storeManager.StoreCertificateReport(GetFinalizedReportPath());
                        // The working file is deleted only after generation, export and storing
                        // have all completed without throwing.
                        DeleteFile(TypeOfReport.CertificateFsk);

                    }
                    break;
                case TypeOfReport.MaintenanceFsk:
                    {
                        // Unlike the certificate report, this one also takes the activity factory
                        // and is not stored after export.
                        var cr = new OsmanthusMaintenanceReport(GetActCustomerReport(), _activityFactory, deviceName);
                        cr.UpdateSignatureFile(await GetSignatureFile());
                        cr.UpdateDeviceInformation(await GetDeviceInformation());
                        cr.GenerateReport(GetFinalizedReportPath());
                        await ExportReportAsync();

                        DeleteFile(TypeOfReport.MaintenanceFsk);
                    }
                    break;
            }

        }
    }
}
