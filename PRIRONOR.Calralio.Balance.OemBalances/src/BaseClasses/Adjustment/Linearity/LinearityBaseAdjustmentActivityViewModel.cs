namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity
{
    using System.Collections.ObjectModel;
    using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    /// The view model for an Oem linearity adjustment.
    /// </summary>
    public abstract class LinearityBaseAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LinearityBaseAdjustmentActivityViewModel
    {
        /// <summary>
        /// Gets the available methods.
        /// </summary>
        public ObservableCollection<LinearityMethod> AvailableMethods
        {
            get
            {
                // This cast requires the activity to be a LinearityBaseAdjustmentActivity, which
                // the constructor's parameter type ensures.
                return ((LinearityBaseAdjustmentActivity)this.Activity).AvailableMethods;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearityBaseAdjustmentActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">
        /// The linearity Activity.
        /// </param>
        /// <param name="eventNotifier">
        /// The event Notifier.
        /// </param>
        public LinearityBaseAdjustmentActivityViewModel(LinearityBaseAdjustmentActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
