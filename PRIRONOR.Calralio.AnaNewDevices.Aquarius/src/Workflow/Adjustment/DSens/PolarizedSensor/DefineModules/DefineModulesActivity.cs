/*
 * Module definition activity for DSens adjustment; it passes the DSens functional test system
 * overview, ICore and the record service to DefineModulesBaseActivity and adds nothing of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DefineModules.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.DefineModules
{
    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        public DefineModulesActivity(IDSensFunctionalTestSystemOverview systemOverview, ICore core, IRecordService recordService)
          : base(systemOverview, core, recordService)
        {
        }
    }
}
