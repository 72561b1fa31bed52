/*
 * Reuses the shared certificate-report view model for the maintenance report; the constructor only
 * narrows the activity type to MaintenanceReportActivity and adds no behaviour.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.MaintenanceReport
{
    public class MaintenanceReportActivityViewModel : AnaNewDevicesCertificateReportBaseActivityViewModel
    {
        public MaintenanceReportActivityViewModel(MaintenanceReportActivity activity)
            : base(activity)
        {
        }
    }
}
