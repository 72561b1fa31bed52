/*
 * Runs the dPump set-counters workflow. It hands the workflow collection, report file handler and
 * record service to the single-module base and exposes one activity of its own through
 * WorkflowActivity.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.DPumpSetCounters
{
    public class DPumpSetCountersExecutable : SingleModuleFunctionalTestBaseExecutable
    {
        readonly IActivity _activity;

        public override string Name => AquariusText.SetResetCountersTitle;
        protected override IActivity WorkflowActivity => _activity;

        public DPumpSetCountersExecutable(IDPumpSetCountersWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService) : base(workflowCollection, customerReportFileHandler, recordService)
        {
            // The activity is created once here and given this executable, so WorkflowActivity
            // returns the same instance on every read.
            _activity = new DPumpSetCountersActivity(this);
        }
    }
}
