/*
 * Adds no members to ISystemBaseOverview; it keeps the D-Drive calibration overview apart from the
 * adjustment one.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DefineModules.Data
{
    public interface IDDriveCalibrationSystemOverview : ISystemBaseOverview
    {
    }
}
