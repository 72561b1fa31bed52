/*
 * Lets the settings-report activity open and offer its SOP document through the media manager
 * under the key "BalanceSettingsSOPDocumentNumber", and inherits all other behaviour from the base
 * view model.
 */
using PRIRONOR.Calralio.Style;
using PRIRONOR.Calralio.WorkflowBase;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public class BalanceSettingsReportActivityViewModel : SettingsReportActivityViewModel
    {
        public BalanceSettingsReportActivityViewModel(SettingsReportActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity, mediaManager, eventNotifier)
        {
        }

        protected override void OpenSop()
        {
            MediaManager.OpenDocument("BalanceSettingsSOPDocumentNumber");
        }
        /// <summary>
        /// Both members use the same key, so a change to one must be made to the other.
        /// </summary>
        public override bool HasOpenSop => MediaManager.IsDocumentAvailable("BalanceSettingsSOPDocumentNumber");
    }
}
