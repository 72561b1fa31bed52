/*
 * View model for the general linearity adjustment; it binds to the activity type that reads its
 * method from the instrument and otherwise uses the base view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Linearity.General
{
    public class GeneralLinearityAdjustmentActivityViewModel : LinearityBaseAdjustmentActivityViewModel
    {
        public GeneralLinearityAdjustmentActivityViewModel(GeneralLinearityAdjustmentActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
