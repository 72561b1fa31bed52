/*
 * View model for the external sensitivity adjustment activity; it adds nothing and passes the
 * activity, event notifier and media manager to the base view model.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService;

    public class ExternalServiceSensitivityAdjustmentActivityViewModel : ExternalServiceSensitivityBaseAdjustmentActivityViewModel
    {
        public ExternalServiceSensitivityAdjustmentActivityViewModel(
            ExternalServiceSensitivityAdjustmentActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
