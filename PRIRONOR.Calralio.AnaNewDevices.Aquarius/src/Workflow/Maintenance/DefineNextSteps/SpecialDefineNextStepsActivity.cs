/*
 * Variant of the next-steps activity that shows the checklist without its second item.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.DefineNextSteps
{
    public class SpecialDefineNextStepsActivity : AquariusBaseDefineNextStepsActivity
    {
        /// <summary>
        /// Keeps the first item and everything from the third item onward; for example, items A, B,
        /// C, D give A, C, D. Only the first item is shared with the standard activity.
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist => base.Checklist.Take(1).Concat(base.Checklist.Skip(2));

        public SpecialDefineNextStepsActivity(IRecordService recordService, IDefineNextStepsList defineNextStepsList, IAquariusCustomerReportFileHandler customerReportFileHandler) : base(recordService, defineNextStepsList, customerReportFileHandler)
        {
        }
    }
}
