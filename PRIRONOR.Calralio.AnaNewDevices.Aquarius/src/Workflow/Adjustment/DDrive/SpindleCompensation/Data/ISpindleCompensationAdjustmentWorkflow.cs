/*
 * Adds no members to IAquariusBaseWorkflow; only its type tells the spindle compensation workflow
 * apart.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.SpindleCompensation.Data
{
    public interface ISpindleCompensationAdjustmentWorkflow : IAquariusBaseWorkflow
    {
    }
}
