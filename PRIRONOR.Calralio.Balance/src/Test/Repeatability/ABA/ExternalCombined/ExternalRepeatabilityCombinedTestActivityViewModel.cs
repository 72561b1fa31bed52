/*
 * Binds ExternalRepeatabilityCombinedTestActivity to the shared combined repeatability view model,
 * forwarding the activity, event notifier and media manager to the base without change.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.ExternalCombined
{
    public class ExternalRepeatabilityCombinedTestActivityViewModel : ExternalRepeatabilityCombinedBaseTestActivityViewModel
    {
        public ExternalRepeatabilityCombinedTestActivityViewModel(ExternalRepeatabilityCombinedTestActivity activity,
            IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
