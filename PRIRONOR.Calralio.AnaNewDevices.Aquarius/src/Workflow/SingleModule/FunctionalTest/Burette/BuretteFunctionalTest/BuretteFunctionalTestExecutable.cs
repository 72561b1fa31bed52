/*
 * Executable for the burette single-module functional test. It forwards the workflow collection,
 * report handler and record service to the base, and reports the burette title as its name. It
 * also creates its own activity, passing itself in, and exposes that activity through
 * WorkflowActivity.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.BuretteFunctionalTest
{
    public class BuretteFunctionalTestExecutable: SingleModuleFunctionalTestBaseExecutable
    {
        private readonly IActivity _activity;
        public override string Name => AquariusText.BuretteTitle;

        /// <inheritdoc />
        protected override IActivity WorkflowActivity => _activity;

        public BuretteFunctionalTestExecutable(IBuretteFunctionalTestWorkflowCollection workflowCollection,
                                              IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService) : 
                            base(workflowCollection, customerReportFileHandler, recordService)
        {
            // _activity is assigned only after the base constructor has finished, so
            // WorkflowActivity returns null until this line has run.
            _activity = new BuretteFunctionalTestActivity(this);
        }
    }
}
