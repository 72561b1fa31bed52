using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    /// <summary>
    /// The as-left test of a certificate report; the report drives it through its <see cref="IWorkflow"/> members.
    /// </summary>
    public interface ICertificateAsLeftTestBaseWorkflow : IWorkflow
    {
    }
}
