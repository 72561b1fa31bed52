/*
 * Adds a WeightClass property to the standard adjustment view model, stored through GetProperty
 * and SetProperty and registered in the constructor against the activity's settings under the
 * property's own name.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Standard;
    using PRIRONOR.Calralio.Balance.Weighing;

    public abstract class OemStandardAdjustmentBaseActivityViewModel : StandardAdjustmentBaseActivityViewModel
    {
        public WeightClass WeightClass
        {
            get { return this.GetProperty<WeightClass>(); }

            set { this.SetProperty(value); }
        }

        public OemStandardAdjustmentBaseActivityViewModel(StandardAdjustmentBaseActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
            this.RegisterProperty<WeightClass>(activity.Settings, nameof(this.WeightClass));
        }
    }
}
