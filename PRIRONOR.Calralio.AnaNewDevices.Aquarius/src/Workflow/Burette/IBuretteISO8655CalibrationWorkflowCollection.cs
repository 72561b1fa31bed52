/*
 * Empty interface giving the ISO 8655 burette calibration workflow collection its own type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette
{
    public interface IBuretteISO8655CalibrationWorkflowCollection : IAquariusBaseWorkflowCollection
    {
    }
}
