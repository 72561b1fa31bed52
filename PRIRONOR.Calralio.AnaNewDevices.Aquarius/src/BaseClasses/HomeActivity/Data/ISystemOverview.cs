/*
 * Adds no members to ISystemBaseOverview, imported here from the DefineModules data namespace.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data
{
    public interface ISystemOverview : ISystemBaseOverview
    {
    }
}
