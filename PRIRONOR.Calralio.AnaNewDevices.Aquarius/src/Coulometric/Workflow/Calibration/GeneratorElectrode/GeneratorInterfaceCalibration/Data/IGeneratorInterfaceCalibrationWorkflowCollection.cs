/*
 * Adds no members to IAquariusBaseWorkflowCollection, imported from the base workflow namespace,
 * naming the calibration workflow collection.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.GeneratorInterfaceCalibration.Data
{
    public interface IGeneratorInterfaceCalibrationWorkflowCollection : IAquariusBaseWorkflowCollection
    {
    }
}
