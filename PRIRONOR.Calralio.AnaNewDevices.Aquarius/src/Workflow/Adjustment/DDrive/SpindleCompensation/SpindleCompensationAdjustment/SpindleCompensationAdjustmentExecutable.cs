/*
 * Executable for spindle compensation adjustment, titled from SpindleCompensationTitle and given
 * the spindle compensation workflow collection, whose one workflow supplies the chapters. Once the
 * base constructor has run, the constructor builds the activity with the executable as its owner,
 * and WorkflowActivity returns that instance. Report type, start handling and report lookups come
 * from the adjustment base.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.SpindleCompensation.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.SpindleCompensation.SpindleCompensationAdjustment
{
    public class SpindleCompensationAdjustmentExecutable : AdjustmentWorkflowBaseExecutable
    {
        private readonly IActivity _activity;

        public override string Name => AquariusText.SpindleCompensationTitle;

        protected override IActivity WorkflowActivity => _activity;

        public SpindleCompensationAdjustmentExecutable(ISpindleCompensationAdjustmentWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
          : base(workflowCollection, customerReportFileHandler, recordService)
        {
            _activity = new SpindleCompensationAdjustmentActivity(this);
        }
    }
}
