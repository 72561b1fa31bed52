/*
 * Adds no members to IAquariusBaseWorkflowCollection; it gives the DSens calibration workflow
 * collection its own type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DSens.DSensCalibration.Data
{
    public interface IDSensCalibrationWorkflowCollection : IAquariusBaseWorkflowCollection
    {
    }
}
