/*
 * Marker interface for the generator electrode test's system overview; DefineModulesActivity takes
 * it and passes it to its base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules.Data
{
    public interface IGeneratorElectrodeFunctionalTestSystemOverview : ISystemBaseOverview
    {
    }
}
