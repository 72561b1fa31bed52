/*
 * Empty interface over IAquariusBaseWorkflowCollection that gives the polarized sensor adjustment
 * collection its own type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.Data
{
    public interface IDSensPolarizedSensorAdjustmentWorkflowCollection : IAquariusBaseWorkflowCollection
    {
    }
}
