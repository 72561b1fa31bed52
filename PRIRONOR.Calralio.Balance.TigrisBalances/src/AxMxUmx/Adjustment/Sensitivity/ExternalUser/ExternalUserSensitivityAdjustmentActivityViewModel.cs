/*
 * Binds the external user sensitivity adjustment view model to this namespace's activity type; the
 * constructor only forwards the activity, event notifier and media manager to the base view model.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalUser
{
    public class ExternalUserSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivityViewModel
    {
        public ExternalUserSensitivityAdjustmentActivityViewModel(ExternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, PRIRONOR.Calralio.IMediaManager mediaManager) :
            base(activity, eventNotifier, mediaManager)
        {

        }
    }
}
