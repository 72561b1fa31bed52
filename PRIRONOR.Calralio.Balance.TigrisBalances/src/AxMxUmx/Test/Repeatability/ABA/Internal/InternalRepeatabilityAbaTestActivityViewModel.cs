/*
 * Pairs the internal repeatability ABA activity with its base view model. The constructor passes
 * the activity, event notifier and media manager through unchanged and adds no behaviour.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.Internal
{
  public class InternalRepeatabilityAbaTestActivityViewModel : InternalRepeatabilityAbaBaseTestActivityViewModel
  {
    #region constructor

    public InternalRepeatabilityAbaTestActivityViewModel(InternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {}

    #endregion
  }
}
