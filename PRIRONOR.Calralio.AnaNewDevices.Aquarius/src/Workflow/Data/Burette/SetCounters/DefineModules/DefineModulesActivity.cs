/*
 * Module-definition activity for Burette set-counters. It reuses the Burette functional-test
 * system overview and hands it, together with core and record service, to the shared
 * define-modules base activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.DefineModules.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.Burette.SetCounters.DefineModules
{
    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        #region Constructors

        public DefineModulesActivity(IBuretteFunctionalTestSystemOverview systemOverview, ICore core, IRecordService recordService)
            : base(systemOverview, core, recordService)
        {
        }

        #endregion
    }
}
