
/*
 * Declares an internal service sensitivity adjustment view model that accepts this namespace's
 * activity type and forwards it with the event notifier to the base view model.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalService
{
    public class InternalServiceSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.InternalService.InternalServiceSensitivityAdjustmentActivityViewModel
    {
        public InternalServiceSensitivityAdjustmentActivityViewModel(InternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
