/*
 * Pairs ExternalRepeatabilityAbaTestActivity with the shared external repeatability ABA view
 * model; the activity, event notifier and media manager pass to the base unchanged.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.External
{
    public class ExternalRepeatabilityAbaTestActivityViewModel : ExternalRepeatabilityAbaBaseTestActivityViewModel
    {
        public ExternalRepeatabilityAbaTestActivityViewModel(ExternalRepeatabilityAbaTestActivity activity,
            IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
