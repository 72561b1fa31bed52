using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Report
{
    /// <summary>
    /// The instrument configuration report of these balances, shown with their weighing profiles
    /// (see <see cref="WeighingSettingsReportActivityViewModel"/>); the report creator of the family
    /// reads them from the balance.
    /// </summary>
    public class WeighingSettingsReportActivity : Calralio.Balance.Report.SettingsReport.WeighingSettingsReportActivity
    {
        public WeighingSettingsReportActivity(ICore core, IArmService armService, IRecordService recordService, IReportCreator reportCreator, IBalance balance, IDsmService dsmService)
            : base(core, armService, recordService, reportCreator, balance, dsmService)
        {
        }
    }
}
