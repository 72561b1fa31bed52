/*
 * Reuses the certificate report view model for maintenance. Its constructor only accepts a
 * maintenance report activity, so the view model is always built around that type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport
{
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;

    public class AnaNewDevicesMaintenanceReportBaseActivityViewModel : AnaNewDevicesCertificateReportBaseActivityViewModel
    {
        public AnaNewDevicesMaintenanceReportBaseActivityViewModel(AnaNewDevicesMaintenanceReportBaseActivity activity)
            : base(activity)
        {
        }
    }
}
