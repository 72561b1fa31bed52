/*
 * View model subclass that passes the activity, media manager and event notifier straight to
 * BalanceSettingsReportActivityViewModel and adds no behaviour of its own.
 */
using PRIRONOR.Calralio.Style;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public class DaVinciBalanceSettingsReportActivityViewModel : BalanceSettingsReportActivityViewModel
    {
        public DaVinciBalanceSettingsReportActivityViewModel(SettingsReportActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) 
            : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
