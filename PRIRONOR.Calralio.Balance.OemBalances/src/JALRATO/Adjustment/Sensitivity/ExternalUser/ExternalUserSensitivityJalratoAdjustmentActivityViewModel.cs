/*
 * Passes the activity, event notifier and media manager unchanged to the base view model;
 * requiring this module's activity type is its only added constraint.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalUser
{
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser;

    public class ExternalUserSensitivityJalratoAdjustmentActivityViewModel : ExternalUserSensitivityAdjustmentBaseActivityViewModel
    {
        public ExternalUserSensitivityJalratoAdjustmentActivityViewModel(ExternalUserSensitivityJalratoAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
