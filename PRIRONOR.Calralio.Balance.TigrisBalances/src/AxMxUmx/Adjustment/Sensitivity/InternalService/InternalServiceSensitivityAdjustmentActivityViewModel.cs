/*
 * Connects this family's internal-service sensitivity activity to the shared view model. It
 * requires the derived activity type and hands it and the event notifier to the base unchanged.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalService
{
    public class InternalServiceSensitivityAdjustmentActivityViewModel : Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.InternalService.InternalServiceSensitivityAdjustmentActivityViewModel
    {
        public InternalServiceSensitivityAdjustmentActivityViewModel(InternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
