/*
 * Adds no members; gives the system base overview contract a separate DSens type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DefineModules.Data
{
    public interface IDSensFunctionalTestSystemOverview : ISystemBaseOverview
    {
    }
}
