/*
 * Adds no members to IAquariusBaseWorkflowCollection; it only gives the piston force collection
 * its own type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonForce.Data
{
    public interface IPistonForceAdjustmentWorkflowCollection : IAquariusBaseWorkflowCollection
    {
    }
}
