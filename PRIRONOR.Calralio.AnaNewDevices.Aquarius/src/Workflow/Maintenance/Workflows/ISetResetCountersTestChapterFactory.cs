/*
 * Factory contract that asynchronously builds the set/reset counters Chapter from the defined
 * modules and takes a cancellation token.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public interface ISetResetCountersTestChapterFactory : IAquariusBaseTestChapterFactory, IUniqueExtension
    {
        Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken);
    }
}
