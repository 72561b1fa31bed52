/*
 * Connects LinearityDifferentialTestActivity to the shared linearity differential view model; the
 * typed activity, event notifier and media manager pass straight to the base.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Differential
{
    public class LinearityDifferentialTestActivityViewModel :
        LinearityDifferentialBaseTestActivityViewModel
    {
        public LinearityDifferentialTestActivityViewModel(LinearityDifferentialTestActivity activity, IEventNotifier eventNotifier,
            IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
