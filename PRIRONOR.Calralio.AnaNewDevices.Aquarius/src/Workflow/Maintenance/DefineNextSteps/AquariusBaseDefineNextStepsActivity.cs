/*
 * Shared base for the Aquarius next-steps activities that passes the Aquarius customer report
 * handler to the generic next-steps activity. Subclasses choose which checklist items are shown.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.DefineNextSteps
{
    public class AquariusBaseDefineNextStepsActivity : DefineNextStepsBaseActivity
    {
        public AquariusBaseDefineNextStepsActivity(IRecordService recordService, IDefineNextStepsList defineNextStepsList, IAquariusCustomerReportFileHandler customerReportFileHandler) : base(recordService, defineNextStepsList, customerReportFileHandler)
        {
        }
    }
}
