/*
 * View model for this balance family's internal ABA repeatability activity. It adds no behaviour
 * of its own and passes the activity, event notifier and media manager to the base view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Test.Repeatability.ABA.Internal.AxBase
{
    public class InternalRepeatabilityAbaTestActivityViewModel : InternalRepeatabilityAbaBaseTestActivityViewModel
    {
        /// <summary>
        /// The activity parameter is typed to this family's concrete activity, so this view model
        /// can only be built for that class and not for other base activities.
        /// </summary>
        public InternalRepeatabilityAbaTestActivityViewModel(InternalRepeatabilityAbaTestActivity activity,
            IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity,
            eventNotifier, mediaManager)
        {
        }
    }
}
