/*
 * Adds no members; gives the system base overview contract its own type for the burette functional
 * test.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.DefineModules.Data
{
    public interface IBuretteFunctionalTestSystemOverview : ISystemBaseOverview
    {
    }
}
