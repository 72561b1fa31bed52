/*
 * Runs the dPump functional test as a single-module executable. The injected workflow collection,
 * report file handler and record service go unchanged to the base, while the executable creates
 * and keeps one activity of its own.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DPumpFunctionalTest
{
    using CustomerReportFileHandler;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
    using Record;
    using SingleModule.FunctionalTest.DPump.DPumpFunctionalTest.Data;

    public class DPumpFunctionalTestExecutable : SingleModuleFunctionalTestBaseExecutable
    {
        #region Fields

        private readonly PRIRONOR.Calralio.Activity.IActivity _activity;

        #endregion

        #region Constructor 

        public DPumpFunctionalTestExecutable(IDPumpFunctionalTestWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(workflowCollection, customerReportFileHandler, recordService)
        {
            // Created once and returned by WorkflowActivity on every read; passing this gives the
            // activity a reference back to the executable that owns it.
            _activity = new DPumpFunctionalTestActivity(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Same title text as the dPump workflow and chapter.
        /// </summary>
        public override string Name => AquariusText.DPumpTitle;

        protected override PRIRONOR.Calralio.Activity.IActivity WorkflowActivity => _activity;

        #endregion
    }
}
