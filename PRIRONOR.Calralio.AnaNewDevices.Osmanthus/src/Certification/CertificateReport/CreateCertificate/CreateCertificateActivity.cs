/*
 * Certificate-creation activity that adds nothing of its own and hands the report file handler and
 * certificate settings to the shared base activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.CreateCertificate
{
    public class CreateCertificateActivity : AnaNewDevicesCreateCertificateBaseActivity
    {
        public CreateCertificateActivity(ICustomerReportFileHandler customerReportFileHandler,
            CertificateSettings certificateSettings) : base(customerReportFileHandler, certificateSettings)
        { }
    }
}
