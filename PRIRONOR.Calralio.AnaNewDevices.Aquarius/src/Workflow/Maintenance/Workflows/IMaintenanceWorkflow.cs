/*
 * Maintenance workflow contract that joins the Aquarius base workflow with certificate as-found
 * behaviour. It adds an asynchronous, cancellable refresh of its chapters from the defined
 * modules.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public interface IMaintenanceWorkflow : IAquariusBaseWorkflow, ICertificateAsFoundTestBaseWorkflow, IUniqueExtension
    {
        Task RefreshChaptersFromDefinedModules(CancellationToken cancellationToken);
    }
}
