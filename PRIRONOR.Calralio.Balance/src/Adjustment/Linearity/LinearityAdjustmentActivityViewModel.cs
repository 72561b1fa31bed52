/*
 * View model for the linearity adjustment in which the user picks a method, exposing the
 * activity's list of available methods for binding.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Linearity
{
    public class LinearityAdjustmentActivityViewModel : LinearityBaseAdjustmentActivityViewModel
    {
        public ObservableCollection<LinearityMethod> AvailableMethods
        {
            // The constructor accepts any LinearityBaseAdjustmentActivity, but this cast throws
            // InvalidCastException unless the activity is a LinearityAdjustmentActivity.
            get { return ((LinearityAdjustmentActivity) Activity).AvailableMethods; }
        }

        public LinearityAdjustmentActivityViewModel(LinearityBaseAdjustmentActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
