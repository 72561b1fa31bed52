/*
 * Implemented by PistonHomePositionAdjustmentWorkflow; declares nothing beyond
 * IAquariusBaseWorkflow, so only the type distinguishes it.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonHomePosition.Data
{
    public interface IPistonHomePositionAdjustmentWorkflow : IAquariusBaseWorkflow
    {
    }
}
