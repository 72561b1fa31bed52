/*
 * Builds the as-left functional tests Chapter asynchronously from the defined modules, with a
 * cancellation token, extending the shared Aquarius chapter factory contract.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public interface IFunctionalTestsAsLeftTestChapterFactory : IAquariusBaseTestChapterFactory, IUniqueExtension
    {
        Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken);
    }
}
