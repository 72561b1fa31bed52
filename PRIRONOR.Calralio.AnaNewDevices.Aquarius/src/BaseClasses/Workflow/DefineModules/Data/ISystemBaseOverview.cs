/*
 * System overview whose AquariusDevices are set up asynchronously by Initialize, which accepts a
 * CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data
{
    public interface ISystemBaseOverview : IUniqueExtension
    {
        IAquariusDevices AquariusDevices { get; }
        Task Initialize(CancellationToken cancellationToken);
    }
}
