using PRIRONOR.Calralio.Balance.BaseClasses.Standard;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Standard;


namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Standard
{
    /// <inheritdoc cref="IOemStandardAdjustmentBaseActivityViewModel" />
    public class StandardAdjustmentActivityViewModel : OemStandardAdjustmentBaseActivityViewModel
    {       
        /// <inheritdoc />
        public override bool CanChangeReferenceWeight => ((StandardAdjustmentActivity)_activity).CanChangeReferenceWeight;


        /// <summary>
        /// The activity must be the SELDEVEX StandardAdjustmentActivity, since CanChangeReferenceWeight
        /// casts it to that type.
        /// </summary>
        public StandardAdjustmentActivityViewModel(StandardAdjustmentBaseActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
