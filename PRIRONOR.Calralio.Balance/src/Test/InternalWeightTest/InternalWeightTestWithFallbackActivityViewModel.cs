/*
 * Binds InternalWeightTestWithFallbackActivity to the shared internal weight view model, passing
 * only the activity and event notifier to the base.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest;

namespace PRIRONOR.Calralio.Balance.Test.InternalWeightTest
{
    public class InternalWeightTestWithFallbackActivityViewModel: InternalWeightBaseTestActivityViewModel
    {
        public InternalWeightTestWithFallbackActivityViewModel(InternalWeightTestWithFallbackActivity activity, IEventNotifier eventNotifier) : 
            base(activity, eventNotifier)
        {
        }
    }
}
