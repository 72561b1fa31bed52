/*
 * Connects this balance family's external sensitivity test to the shared view model and passes
 * each constructor argument on in the same order.
 */
using System.Windows;
using Prism.Commands;
using IMediaManager = PRIRONOR.Calralio.IMediaManager;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity
{
  /// <summary>
  /// Reuses the base view model unchanged for this balance family.
  /// </summary>
  public class ExternalSensitivityTestActivityViewModel : Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivityViewModel
  {
    #region Constructor (Public)

    /// <summary>
    /// The activity is typed as the shared base activity, so this family's
    /// ExternalSensitivityTestActivity, which derives from it, can be injected.
    /// </summary>
    public ExternalSensitivityTestActivityViewModel( Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivity activity,                                                    
                                                     IEventNotifier eventNotifier,
      IMediaManager mediaManager)
      : base( activity, 
        eventNotifier,
        mediaManager)
    {
    }
    #endregion
  }
}
