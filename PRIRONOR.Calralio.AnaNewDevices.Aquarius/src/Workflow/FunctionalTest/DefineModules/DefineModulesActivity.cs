/*
 * Define-modules activity for the functional test. It passes the system overview, core and record
 * service to the shared base without change.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules
{
    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        public DefineModulesActivity(ISystemOverview systemOverview, ICore core, IRecordService recordService) :
            base(systemOverview, core, recordService)
        {
        }
     }
}
