/*
 * A DaVinci-specific view model type that passes activity, media manager and event notifier
 * straight to the base settings report view model and adds nothing else.
 */
using PRIRONOR.Calralio.Balance.Report.SettingsReport;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport;

public class DaVinciBalanceSettingsReportActivityViewModel : BalanceSettingsReportActivityViewModel
{
    public DaVinciBalanceSettingsReportActivityViewModel( SettingsReportActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
    {
    }
}
