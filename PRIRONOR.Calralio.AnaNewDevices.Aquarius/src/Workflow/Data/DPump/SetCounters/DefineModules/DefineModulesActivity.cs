/*
 * Module-definition activity for DPump set-counters. It reuses the DPump functional-test system
 * overview and hands it, together with core and record service, to the shared define-modules base
 * activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DefineModules.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.DefineModules
{
    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        #region Constructors

        public DefineModulesActivity(IDPumpFunctionalTestSystemOverview systemOverview, ICore core, IRecordService recordService)
            : base(systemOverview, core, recordService)
        {
        }

        #endregion
    }
}
