/*
 * Continue-or-suspend step of the maintenance report with no behaviour of its own; record service,
 * continue-or-suspend list and customer report file handler all go to
 * ContinueOrSuspendBaseActivity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.ContinueOrSuspend;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.ContinueOrSuspend
{
    public class ContinueOrSuspendActivity : ContinueOrSuspendBaseActivity
    {
        public ContinueOrSuspendActivity(IRecordService recordService, IContinueOrSuspendList continueOrSuspendList, ICustomerReportFileHandler customerReportFileHandler) : base(recordService, continueOrSuspendList, customerReportFileHandler)
        {

        }
    }
}
