/*
 * Module-definition step for D-Sens calibration. Unlike the d-drive step, it takes its system
 * overview type, IDSensFunctionalTestSystemOverview, from the D-Sens functional test namespace and
 * passes it to the base with core and the record service.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DefineModules.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DSens.DefineModules {
    public class DefineModulesActivity : DefineModulesBaseActivity {
        public DefineModulesActivity(IDSensFunctionalTestSystemOverview systemOverview, ICore core, IRecordService recordService) : base(systemOverview, core, recordService) {}
    }
}
