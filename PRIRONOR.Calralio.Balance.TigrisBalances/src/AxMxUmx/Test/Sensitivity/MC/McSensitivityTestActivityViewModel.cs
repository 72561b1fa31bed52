/*
 * Supplies the MC sensitivity view model for this balance family as a thin subclass of the shared
 * MC view model, with no state or commands of its own.
 */
using System.Windows;
using Prism.Commands;
using IMediaManager = PRIRONOR.Calralio.IMediaManager;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.MC;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity.MC
{
  /// <summary>
  /// Only passes the activity, notifier and media manager through to the base view model.
  /// </summary>
  public class McSensitivityTestActivityViewModel : Calralio.Balance.Test.Sensitivity.MC.McSensitivityTestActivityViewModel
  {
    #region Constructor (Public)

    /// <summary>
    /// The activity is typed as the shared MC sensitivity activity, so any subclass of it is
    /// accepted, and this constructor does no argument checks of its own.
    /// </summary>
    public McSensitivityTestActivityViewModel( Calralio.Balance.Test.Sensitivity.MC.McSensitivityTestActivity activity,                                               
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
