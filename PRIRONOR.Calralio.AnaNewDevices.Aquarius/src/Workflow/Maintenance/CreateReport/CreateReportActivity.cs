/*
 * Maintenance report activity that, just before the customer report entry is created, copies the
 * next service date from the current customer report into Settings. It keeps its own typed
 * reference to the report file handler that it also hands to the base activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.CreateReport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.CreateReport
{
    public class CreateReportActivity : CreateReportBaseActivity
    {
        private readonly IAquariusCustomerReportFileHandler _customerReportFileHandler;

        public CreateReportActivity(IAquariusCustomerReportFileHandler customerReportFileHandler, CertificateSettings certificateSettings) : base(customerReportFileHandler, certificateSettings)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Hook that runs before the report entry is created, so the entry can use the updated
        /// date.
        /// </summary>
        protected override void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            UpdateNextServiceDate();
        }

        private void UpdateNextServiceDate()
        {
            var section = _customerReportFileHandler.GetActCustomerReport();
            // Wraps the current report section so the next-service-date section can be located in
            // it.
            var maintenanceReport = new CustomerReportXmlGenerators.AquariusMaintenanceReport(section, "");

            var parent = maintenanceReport.GetNextServiceDateSection();
            // Settings keep their previous value when the section has no children; otherwise only
            // the first child's value is used.
            if (parent.getNoOfChildren() > 0)
            {
                Settings.NextServiceDate = parent.getChild(0).getValue();
            }
        }
    }
}
