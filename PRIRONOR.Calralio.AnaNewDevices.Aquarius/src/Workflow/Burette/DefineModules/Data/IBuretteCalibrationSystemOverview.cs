/*
 * Adds no members to ISystemBaseOverview; it gives the burette calibration overview its own type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data
{
    public interface IBuretteCalibrationSystemOverview : ISystemBaseOverview
    {
    }
}
