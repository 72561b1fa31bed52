/*
 * Continue-or-suspend step used after the as-found tests. On top of the base behaviour, it appends
 * one small test-start section to the customer report file before the report entry is created.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.ContinueOrSuspend;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.ContinueOrSuspendAsFound
{
    public class ContinueOrSuspendAsFoundActivity : ContinueOrSuspendBaseActivity
    {
        /// <summary>
        /// Holds the same handler passed to the base constructor and is used here to write the
        /// extra section.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        public ContinueOrSuspendAsFoundActivity(IRecordService recordService, IContinueOrSuspendList continueOrSuspendList, ICustomerReportFileHandler customerReportFileHandler) 
            : base(recordService, continueOrSuspendList, customerReportFileHandler)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }

        protected override void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            // Base work runs first, so the test-start section is appended after anything the base
            // step writes.
            base.PerformAdditionalTaskBeforeCreatingCustomerReportEntry();

            var newTestEntry = new Section(TypeOfControl.TestStart.ToString(), TypeOfDataControl.smallTestEntry.ToString());
            _customerReportFileHandler.AddDataToFile(newTestEntry);
        }
    }
}
