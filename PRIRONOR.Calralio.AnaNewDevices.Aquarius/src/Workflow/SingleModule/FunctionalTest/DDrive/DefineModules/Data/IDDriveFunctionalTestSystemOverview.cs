/*
 * Adds no members; the DDrive DefineModulesActivity constructor asks for this type instead of the
 * base overview.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive.DefineModules.Data
{
    public interface IDDriveFunctionalTestSystemOverview : ISystemBaseOverview
    {
    }
}
