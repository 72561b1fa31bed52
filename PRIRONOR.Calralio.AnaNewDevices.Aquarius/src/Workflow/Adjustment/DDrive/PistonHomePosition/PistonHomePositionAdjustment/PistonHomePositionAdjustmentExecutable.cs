/*
 * Executable for the piston home position adjustment, titled from PistonHomePositionTitle and
 * given the piston home position workflow collection and the Aquarius report file handler. It
 * creates its own activity, passing itself in, and exposes that activity as WorkflowActivity.
 * Report type and item start handling come from the adjustment executable base.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonHomePosition.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonHomePosition.PistonHomePositionAdjustment
{
    public class PistonHomePositionAdjustmentExecutable : AdjustmentWorkflowBaseExecutable
    {
        private readonly IActivity _activity;

        public override string Name => AquariusText.PistonHomePositionTitle;

        protected override IActivity WorkflowActivity => _activity;

        public PistonHomePositionAdjustmentExecutable(IPistonHomePositionAdjustmentWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
          : base(workflowCollection, customerReportFileHandler, recordService)
        {
            _activity = new PistonHomePositionAdjustmentActivity(this);
        }
    }
}
