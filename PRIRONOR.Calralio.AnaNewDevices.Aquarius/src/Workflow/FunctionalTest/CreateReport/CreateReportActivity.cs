/*
 * Report-creation activity for the functional test. It passes the report file handler and
 * certificate settings straight to the shared base and adds no members of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.CreateReport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.CreateReport
{
    public class CreateReportActivity : CreateReportBaseActivity
    {
        public CreateReportActivity(IAquariusCustomerReportFileHandler customerReportFileHandler, CertificateSettings certificateSettings) :
            base(customerReportFileHandler, certificateSettings)
        {
        }
    }
}
