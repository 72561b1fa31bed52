using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// The instrument configuration (weighing settings) report: the settings the report creator
    /// reads from the balance, with certificate references and remarks, suspended as found and
    /// exported as found, as left, or both.
    /// </summary>
    public class WeighingSettingsReportActivity : SettingsReportActivity
    {
        public WeighingSettingsReportActivity(ICore core, IArmService armService, IRecordService recordService, IReportCreator reportCreator, IBalance balance, IDsmService dsmService)
            : base(core, armService, recordService, reportCreator, balance, dsmService)
        {
        }

        public override string Name => Text.InstrumentConfigurationReportTitle;

        protected override string NameKey => "Balance:InstrumentConfigurationReportTitle";

        protected override string DocumentTypeName => "InstrumentConfig";
    }
}
