/*
 * Adds no members; combines the base Aquarius workflow and maintenance workflow contracts under
 * one type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public interface ICleaningWorkflow : IAquariusBaseWorkflow, PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows.IMaintenanceWorkflow
    {
    }
}
