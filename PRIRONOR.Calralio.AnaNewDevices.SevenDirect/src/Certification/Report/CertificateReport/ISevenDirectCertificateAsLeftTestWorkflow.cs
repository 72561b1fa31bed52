using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport
{
    /// <summary>
    /// The as-left test workflow of the SevenDirect certification.
    /// </summary>
    public interface ISevenDirectCertificateAsLeftTestWorkflow : ICertificateAsLeftTestBaseWorkflow
    {
    }
}
