/*
 * Binds the window external repeatability ABA activity to its view model by passing the activity,
 * event notifier and media manager unchanged to the base view model, which supplies all of the
 * behaviour.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window;
using Seldevex = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.External.Window
{
  public class WindowExternalRepeatabilityAbaTestActivityViewModel : WindowExternalRepeatabilityAbaBaseTestActivityViewModel
  {
    #region constructor
    
    public WindowExternalRepeatabilityAbaTestActivityViewModel(WindowExternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {}
    
    #endregion
  }
}
