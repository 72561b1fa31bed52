/*
 * Connects this family's internal-user sensitivity activity to the shared view model. It requires
 * the derived activity type and forwards both arguments to the base.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalUser
{
    public class InternalUserSensitivityAdjustmentActivityViewModel : Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustmentActivityViewModel
    {
        public InternalUserSensitivityAdjustmentActivityViewModel(InternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
