/*
 * Binds McLinearityDifferentialTestActivity to the shared multi cell linearity differential view
 * model, passing the activity, event notifier and media manager to the base unchanged.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Differential.MC
{
    public class McLinearityDifferentialTestActivityViewModel :
        McLinearityDifferentialBaseTestActivityViewModel
    {
        public McLinearityDifferentialTestActivityViewModel(McLinearityDifferentialTestActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
