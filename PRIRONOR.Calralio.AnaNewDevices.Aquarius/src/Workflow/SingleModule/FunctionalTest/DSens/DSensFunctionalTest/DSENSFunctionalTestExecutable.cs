/*
 * Provides the DSens functional test as a single-module functional test executable. It hands the
 * workflow collection, the customer report file handler and the record service to the base class.
 * It supplies one DSensFunctionalTestActivity, built around itself, as the workflow activity.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Record;
using CustomerReportFileHandler = PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DSensFunctionalTest
{
    public class DSensFunctionalTestExecutable : SingleModuleFunctionalTestBaseExecutable
    {
        #region private fields
        private readonly IActivity _activity;
        #endregion

        /// <summary>
        /// The display name is read from the AquariusText resources, not from a literal string.
        /// </summary>
        public override string Name => AquariusText.DSensM143Title;

        #region private properties
        /// <summary>
        /// Returns the single activity built in the constructor, so it is set for the whole life of
        /// the executable.
        /// </summary>
        protected override IActivity WorkflowActivity => _activity;
        #endregion

        #region constructor(s)
        public DSensFunctionalTestExecutable(IDSensFunctionalTestWorkflowCollection workflowCollection,
                                             CustomerReportFileHandler.IAquariusCustomerReportFileHandler customerReportFileHandler,
                                             IRecordService recordService) : base(workflowCollection, customerReportFileHandler, recordService)
        {
            // Created here because the activity needs this executable, and WorkflowActivity
            // returns the same instance each time.
            _activity = new DSensFunctionalTestActivity(this);
        }
        #endregion

    }
}
