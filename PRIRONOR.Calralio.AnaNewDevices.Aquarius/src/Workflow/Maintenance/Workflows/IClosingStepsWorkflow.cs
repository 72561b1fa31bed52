/*
 * Adds no members; joins the base Aquarius workflow contract and the maintenance workflow contract
 * in one type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public interface IClosingStepsWorkflow : IAquariusBaseWorkflow, PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows.IMaintenanceWorkflow
    {
    }
}
