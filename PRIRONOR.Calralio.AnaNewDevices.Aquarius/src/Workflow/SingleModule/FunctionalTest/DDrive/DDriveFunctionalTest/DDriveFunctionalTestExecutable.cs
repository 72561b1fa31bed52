/*
 * Runs the dDrive functional test as a single-module executable. The injected workflow collection,
 * report file handler and record service go straight to the base, and the executable owns one
 * activity that it builds around itself.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive.DDriveFunctionalTest
{
    using CustomerReportFileHandler;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
    using Record;

    public class DDriveFunctionalTestExecutable : SingleModuleFunctionalTestBaseExecutable
    {
        #region Fields

        private readonly PRIRONOR.Calralio.Activity.IActivity _activity;

        #endregion

        #region Constructor 

        public DDriveFunctionalTestExecutable(IDDriveFunctionalTestWorkflowCollection workflowCollection,
            IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(workflowCollection, customerReportFileHandler, recordService)
        {
            // Built once per executable and returned by WorkflowActivity on every read, so the
            // base always sees the same activity instance, which holds a reference back to this
            // executable.
            _activity = new DDriveFunctionalTestActivity(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Same title text as the dDrive workflow and chapter.
        /// </summary>
        public override string Name => AquariusText.DDrivesTitle;

        protected override PRIRONOR.Calralio.Activity.IActivity WorkflowActivity => _activity;

        #endregion
    }
}
