/*
 * Contract for storing a certificate report, given its full path as a string.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.DataManager
{
    public interface IOsmanthusCertificateReportStoreManager
    {
        void StoreCertificateReport(string certificateReportFullPath);
    }    
}
