/*
 * Abstract checklist activity base that fixes most base-constructor arguments and builds a report
 * section from the list id, main title and result.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist
{
    public abstract class AnaNewDevicesChecklistBaseActivity : WorkflowChecklistBaseActivity
    {
        /// <summary>
        /// Callers supply only the initial state and record service; the remaining base arguments
        /// are always null and empty strings.
        /// </summary>
        public AnaNewDevicesChecklistBaseActivity(ChecklistActivityState initialState, IRecordService recordService) : base(initialState, recordService, null, string.Empty, string.Empty, string.Empty, string.Empty)
        {         
        }

        protected override Section CreateReportSection()
        {
            // The result is stored as its string form.
            return new Section(this.ListId, this.MainTitle, this.Result.ToString());
        }

    }
}
