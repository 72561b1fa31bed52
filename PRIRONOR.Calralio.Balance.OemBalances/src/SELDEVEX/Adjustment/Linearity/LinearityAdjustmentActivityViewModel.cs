using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Linearity
{
    /// <summary>
    /// View model for the SELDEVEX linearity step; all behaviour comes from the base view model.
    /// </summary>
    public class LinearityAdjustmentActivityViewModel : LinearityBaseAdjustmentActivityViewModel
    {
        public LinearityAdjustmentActivityViewModel(LinearityAdjustmentActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
