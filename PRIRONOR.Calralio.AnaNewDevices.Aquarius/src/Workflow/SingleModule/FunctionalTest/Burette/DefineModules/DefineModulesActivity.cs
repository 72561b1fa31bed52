/*
 * Burette module definition step that passes the burette system overview, core and record service
 * to the shared module definition activity and adds nothing else.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.DefineModules.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.DefineModules
{
    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        public DefineModulesActivity(IBuretteFunctionalTestSystemOverview systemOverview, ICore core, IRecordService recordService) : base(systemOverview, core, recordService)
        {
        }
    }
}
