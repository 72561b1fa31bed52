/*
 * Factory contract that asynchronously builds the visual inspection Chapter from the defined
 * modules and takes a cancellation token.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public interface IVisualInspectionTestChapterFactory : IAquariusBaseTestChapterFactory, IUniqueExtension
    {
        Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken);
    }
}
