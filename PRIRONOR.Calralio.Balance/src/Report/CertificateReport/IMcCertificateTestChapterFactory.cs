using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.Balance.Report.CertificateReport
{
    /// <summary>
    /// The chapter factory of a mass comparator's certificate: its tests, and the finished ones again from their
    /// results.
    /// </summary>
    public interface IMcCertificateTestChapterFactory : ICertificateTestChapterFactory
    {
    }
}
