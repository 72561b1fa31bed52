/*
 * Settings report for DaVinci balances: the shared report logic with document type
 * InstrumentConfig and the DaVinci flag set.
 */
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport
{
    public class DaVinciBalanceSettingsReportActivity : BalanceSettingsReportActivity
    {
        public DaVinciBalanceSettingsReportActivity(ICore core, IArmService armService, IRecordService recordService, IReportCreator reportCreator, IBalance balance, IDsmService dsmService)
            : base(core, armService, recordService, reportCreator, balance, dsmService)
        {
            // Set here because the override is get-only; the base constructor runs first and sees
            // it unset.
            DocumentTypeName = "InstrumentConfig";
            IsBalanceDaVinci = true;
        }

		protected override string DocumentTypeName { get; }
    }
}
