/*
 * A collection of maintenance workflows that is initialized with a MaintenanceResult and can step
 * backwards from a given workflow.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.MaintenanceReport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public interface IMaintenanceWorkflowCollection : IAquariusBaseWorkflowCollection, IInitializable, IUniqueExtension
    {
        /// <summary>
        /// list of all defined Maintenance Workflows
        /// </summary>
        List<IMaintenanceWorkflow> MaintenanceWorkflows { get; }

        /// <summary>
        /// An asynchronous initialization that takes the maintenance results; unlike the other
        /// async members shown, it has no cancellation token.
        /// </summary>
        Task InitializeAsync(MaintenanceResult results);

        /// <summary>
        /// Takes the current workflow and returns the one before it, typed as the base workflow
        /// interface.
        /// </summary>
        IAquariusBaseWorkflow GetPrevWorkflow(IAquariusBaseWorkflow currentWorkflow);
    }
}
