/*
 * Adds no members to IAquariusBaseWorkflowCollection, imported from the base workflow namespace,
 * naming the generator interface adjustment collection.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.GeneratorInterface.GeneratorInterfaceAdjustment.Data
{
    public interface IGeneratorInterfaceAdjustmentWorkflowCollection : IAquariusBaseWorkflowCollection
    {
    }
}
