/*
 * Pairs the McCertificate variant of the window internal repeatability ABA activity with the
 * shared window internal base view model. The constructor forwards its three arguments unchanged
 * and adds no behaviour.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal.Window;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.Internal.Window
{
  public class McCertificateWindowInternalRepeatabilityAbaTestActivityViewModel : WindowInternalRepeatabilityAbaBaseTestActivityViewModel
  {
    #region constructor
    
    public McCertificateWindowInternalRepeatabilityAbaTestActivityViewModel(McCertificateWindowInternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {}
    
    #endregion
  }
}
