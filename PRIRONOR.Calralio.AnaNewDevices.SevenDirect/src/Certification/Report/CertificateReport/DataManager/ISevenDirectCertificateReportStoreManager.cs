namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager
{
    /// <summary>
    /// Store certificate reports
    /// </summary>
    public interface ISevenDirectCertificateReportStoreManager
    {
        /// <summary>
        /// Store the certificate report
        /// </summary>
        /// <param name="certificateReportFullPath">The path of the certificate report file</param>
        void StoreCertificateReport(string certificateReportFullPath);
    }
}
