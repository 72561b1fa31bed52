/*
 * Report creation step of the single-module functional test. It passes the single-module customer
 * report file handler and the certificate settings to the shared create-report base activity and
 * adds no behaviour of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;
using CustomerReportFileHandler = PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.CreateReport
{
    public class CreateReportActivity : BaseClasses.Workflow.CreateReport.CreateReportBaseActivity
    {
        #region constructor(s)
        public CreateReportActivity(CustomerReportFileHandler.IAquariusSingleModuleCustomerReportFileHandler customerReportFileHandler,
                                    CertificateSettings certificateSettings) : base(customerReportFileHandler, certificateSettings)
        {
        }
        #endregion

    }
}
