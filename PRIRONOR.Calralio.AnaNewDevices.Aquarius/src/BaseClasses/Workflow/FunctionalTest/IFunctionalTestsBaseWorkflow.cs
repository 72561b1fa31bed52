/*
 * Workflow whose chapters can be rebuilt asynchronously from the defined modules, with
 * cancellation through the token.
 */
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest
{
    public interface IFunctionalTestsBaseWorkflow : IAquariusBaseWorkflow
    {
        Task RefreshChaptersFromDefinedModules(CancellationToken cancellationToken);
    }
}
