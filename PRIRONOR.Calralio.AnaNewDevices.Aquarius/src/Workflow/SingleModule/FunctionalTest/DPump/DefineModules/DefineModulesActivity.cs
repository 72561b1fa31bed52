/*
 * Module definition step of the dPump functional test, working on the dPump system overview and
 * adding nothing else to its base.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DefineModules
{
    using BaseClasses.Workflow.DefineModules;
    using BaseClasses.Workflow.DefineModules.Data;
    using DPumpFunctionalTest.Data;
    using Record;
    using Data;

    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        #region Constructor

        /// <summary>
        /// Requires the dPump overview type, so only dPump modules feed this step.
        /// </summary>
        public DefineModulesActivity(IDPumpFunctionalTestSystemOverview systemOverview, ICore core, IRecordService recordService)
            : base(systemOverview, core, recordService)
        {
        }
        #endregion
    }
}
