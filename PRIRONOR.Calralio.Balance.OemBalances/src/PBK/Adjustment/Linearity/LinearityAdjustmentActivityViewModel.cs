/*
 * View model for the linearity adjustment activity; it adds nothing and passes the activity and
 * the event notifier to the base view model.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Linearity
{
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity;

    public class LinearityAdjustmentActivityViewModel : LinearityBaseAdjustmentActivityViewModel
    {
        public LinearityAdjustmentActivityViewModel(LinearityAdjustmentActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
