/*
 * Pairs the plain multi cell eccentricity activity with the shared multi cell view model,
 * forwarding the activity, event notifier and media manager unchanged.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC;

namespace PRIRONOR.Calralio.Balance.Test.Eccentricity.MC
{
    public class McEccentricityTestActivityViewModel : McEccentricityBaseTestActivityViewModel
    {
        public McEccentricityTestActivityViewModel(
            McEccentricityTestActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
