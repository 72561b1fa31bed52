/*
 * Module definition step of the dSens functional test. It passes the dSens system overview, the
 * core and the record service unchanged to the shared define-modules base activity.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DefineModules
{
    public class DefineModulesActivity : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.DefineModulesBaseActivity
    {
        #region constructor(s)
        public DefineModulesActivity(Data.IDSensFunctionalTestSystemOverview systemOverview, ICore core, Record.IRecordService recordService) : base(systemOverview, core, recordService)
        {
        }
        #endregion
    }
}
