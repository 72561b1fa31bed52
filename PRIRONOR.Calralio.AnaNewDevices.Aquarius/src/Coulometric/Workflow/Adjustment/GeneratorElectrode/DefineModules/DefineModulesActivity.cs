/*
 * Define-modules step of the generator interface adjustment. It hands the generator-electrode
 * system overview, core and record service unchanged to DefineModulesBaseActivity and adds no
 * behaviour.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.DefineModules
{
  public class DefineModulesActivity : DefineModulesBaseActivity
  {
    public DefineModulesActivity(IGeneratorElectrodeFunctionalTestSystemOverview systemOverview, ICore core, IRecordService recordService)
      : base(systemOverview, core, recordService)
    {
    }
  }
}
