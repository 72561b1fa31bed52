/*
 * Subclass of BalanceSettingsReportActivityView that adds no members, so it behaves exactly like
 * its base view.
 */
namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public class DaVinciBalanceSettingsReportActivityView : BalanceSettingsReportActivityView
    {
    }
}
