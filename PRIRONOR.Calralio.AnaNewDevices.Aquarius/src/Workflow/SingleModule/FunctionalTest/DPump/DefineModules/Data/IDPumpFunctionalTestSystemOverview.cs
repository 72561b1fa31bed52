/*
 * Adds no members; the DPump DefineModulesActivity constructor asks for this type instead of the
 * base overview.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DefineModules.Data
{
    public interface IDPumpFunctionalTestSystemOverview : ISystemBaseOverview
    {
    }
}
