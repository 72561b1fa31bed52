namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport
{
    /// <summary>
    /// The weighing settings report screen of the balance base, for the laboratory balances' activity.
    /// </summary>
    public class WeighingSettingsReportActivityView : Balance.Report.SettingsReport.WeighingSettingsReportActivityView
    {
    }
}
