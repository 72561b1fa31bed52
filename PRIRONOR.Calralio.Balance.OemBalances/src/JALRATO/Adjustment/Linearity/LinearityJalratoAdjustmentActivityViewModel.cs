namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Linearity
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
    using System.Collections.ObjectModel;

    public class LinearityJalratoAdjustmentActivityViewModel : LinearityBaseAdjustmentActivityViewModel
    {
        /// <summary>
        /// The cast requires the activity to be a LinearityJalratoAdjustmentActivity, which the
        /// constructor type guarantees.
        /// </summary>
        public ObservableCollection<LinearityMethod> AvailableMethods => ((LinearityJalratoAdjustmentActivity)Activity).AvailableMethods;

        public LinearityJalratoAdjustmentActivityViewModel(LinearityJalratoAdjustmentActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
