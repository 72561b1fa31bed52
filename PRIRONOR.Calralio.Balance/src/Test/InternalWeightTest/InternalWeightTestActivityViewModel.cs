/*
 * Ties InternalWeightTestActivity to the shared internal weight view model, forwarding the
 * activity and event notifier and taking no media manager.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest;

namespace PRIRONOR.Calralio.Balance.Test.InternalWeightTest
{
    public class InternalWeightTestActivityViewModel : InternalWeightBaseTestActivityViewModel
    {
        public InternalWeightTestActivityViewModel(InternalWeightTestActivity activity,
            IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
