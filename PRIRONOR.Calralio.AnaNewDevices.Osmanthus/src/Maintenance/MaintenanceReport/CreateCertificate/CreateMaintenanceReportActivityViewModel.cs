/*
 * View model for creating the maintenance report: it reuses the certificate base view model and
 * swaps in Osmanthus texts only for the next-date label and the waiting instruction.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.CreateCertificate
{
    public class CreateMaintenanceReportActivityViewModel : AnaNewDevicesCreateCertificateBaseActivityViewModel
    {
        /// <summary>
        /// The next testing date is labelled as the next service date here.
        /// </summary>
        public override string NextTestingDateText { get { return OsmanthusText.NextServiceDate; } }
        protected override string WaitForCreationInstructionText { get { return OsmanthusText.CreateMaintenanceReportInstruction; } }

        public CreateMaintenanceReportActivityViewModel(CreateMaintenanceReportActivity activity) : base(activity)
        { }
    }
}
