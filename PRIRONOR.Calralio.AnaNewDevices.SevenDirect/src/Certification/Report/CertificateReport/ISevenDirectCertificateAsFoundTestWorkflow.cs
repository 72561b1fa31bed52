using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport
{
    /// <summary>
    /// The as-found test workflow of the SevenDirect certification.
    /// </summary>
    public interface ISevenDirectCertificateAsFoundTestWorkflow : ICertificateAsFoundTestBaseWorkflow
    {
    }
}
