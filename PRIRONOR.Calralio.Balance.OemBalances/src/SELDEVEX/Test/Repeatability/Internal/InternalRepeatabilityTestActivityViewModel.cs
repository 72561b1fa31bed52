namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Repeatability.Internal
{
    using PRIRONOR.Calralio.Activity;
    using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;

    /// <summary>
    /// The view model class for the InternalRepeatabilityTestActivity
    /// </summary>
    public class InternalRepeatabilityTestActivityViewModel : InternalRepeatabilitySeriesBaseTestActivityViewModel
    {
        /// <summary>
        /// Adds no behaviour; it binds the series base view model to the SELDEVEX internal repeatability
        /// activity type.
        /// </summary>
        public InternalRepeatabilityTestActivityViewModel(
            InternalRepeatabilityTestActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager
            ) : base (activity, eventNotifier, mediaManager)
        {
        }
    }
}
