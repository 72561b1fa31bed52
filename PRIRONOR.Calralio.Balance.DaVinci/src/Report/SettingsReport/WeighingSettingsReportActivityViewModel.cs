namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport
{
    /// <summary>
    /// The view model of the balance base's weighing settings report, for the laboratory balances' activity.
    /// </summary>
    public class WeighingSettingsReportActivityViewModel : Balance.Report.SettingsReport.WeighingSettingsReportActivityViewModel
    {
        public WeighingSettingsReportActivityViewModel(WeighingSettingsReportActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
