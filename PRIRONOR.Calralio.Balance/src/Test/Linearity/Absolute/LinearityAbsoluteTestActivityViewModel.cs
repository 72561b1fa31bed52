/*
 * Pairs LinearityAbsoluteTestActivity with the shared absolute linearity view model, forwarding
 * the activity, event notifier and media manager to the base unchanged.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Absolute
{
    public class LinearityAbsoluteTestActivityViewModel : LinearityAbsoluteBaseTestActivityViewModel
    {
        public LinearityAbsoluteTestActivityViewModel(LinearityAbsoluteTestActivity activity,
            IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier,
            mediaManager)
        {
        }
    }
}
