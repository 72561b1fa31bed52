/*
 * Executable step for the DDrive set-counters workflow, exported to MEF as an IActivity and tagged
 * with the activity type it drives. The importing constructor hands the workflow collection,
 * customer report file handler and record service to the single-module functional-test base. It
 * then creates one DDriveSetCountersActivity bound to itself. WorkflowActivity returns that same
 * instance on every read.
 */
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.DDriveSetCounters
{
    [Export(typeof(IActivity))]
    [ActivityMetadata(typeof(DDriveSetCountersActivity))]
    public class DDriveSetCountersExecutable : SingleModuleFunctionalTestBaseExecutable
    {
        #region Fields

        private readonly IActivity _activity;

        #endregion

        #region Properties

        public override string Name
        {
            get { return AquariusText.SetResetCountersTitle; }
        }

        // ReSharper disable once MemberCanBeMadeStatic.Global
        protected override IActivity WorkflowActivity
        {
            get { return _activity; }
        }

        #endregion

        #region Constructors

        [ImportingConstructor]
        public DDriveSetCountersExecutable(IDDriveSetCountersWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(workflowCollection, customerReportFileHandler, recordService)
        {
            // The activity receives this executable while the executable keeps the activity, so
            // each refers to the other. The base constructor has already run at this point.
            _activity = new DDriveSetCountersActivity(this);
        }

        #endregion
    }
}
