/*
 * Pairs the window internal repeatability ABA activity with its base view model. The constructor
 * passes the activity, event notifier and media manager straight through and adds nothing else.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal.Window;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.Internal.Window
{
  public class WindowInternalRepeatabilityAbaTestActivityViewModel : WindowInternalRepeatabilityAbaBaseTestActivityViewModel
  {
    #region constructor
    
    public WindowInternalRepeatabilityAbaTestActivityViewModel(WindowInternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {}
    
    #endregion
  }
}
