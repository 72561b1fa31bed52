/*
 * Standard next-steps activity that shows only the leading part of the shared next-steps
 * checklist.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.DefineNextSteps
{
    public class DefineNextStepsActivity : AquariusBaseDefineNextStepsActivity
    {
        /// <summary>
        /// Keeps the first two items; a list with fewer items is returned whole. For example, items
        /// A, B, C, D give A, B.
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist => base.Checklist.Take(2);

        public DefineNextStepsActivity(IRecordService recordService, IDefineNextStepsList defineNextStepsList, IAquariusCustomerReportFileHandler customerReportFileHandler) : base(recordService, defineNextStepsList, customerReportFileHandler)
        {
        }
    }
}
