/*
 * Adds no members to ISystemBaseOverview; it only gives the D-Drive adjustment overview its own
 * type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules.Data
{
    public interface IDDriveAdjustmentSystemOverview : ISystemBaseOverview
    {
    }
}
