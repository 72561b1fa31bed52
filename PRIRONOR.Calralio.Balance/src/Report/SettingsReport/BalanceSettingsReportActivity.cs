using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// The parameter settings report of a balance whose settings are exported to a file on the
    /// balance (the report creator is a FileReportCreator): the technician chooses the as-found
    /// and as-left files.
    /// </summary>
    public class BalanceSettingsReportActivity : SettingsReportActivity
    {
        public BalanceSettingsReportActivity(ICore core, IArmService armService, IRecordService recordService, IReportCreator reportCreator, IBalance balance, IDsmService dsmService)
            : base(core, armService, recordService, reportCreator, balance, dsmService)
        {
        }
    }
}
