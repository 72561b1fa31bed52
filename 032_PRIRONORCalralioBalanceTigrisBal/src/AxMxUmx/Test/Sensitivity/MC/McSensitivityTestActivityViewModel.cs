using System.Windows;
using Prism.Commands;
using IMediaManager = PRIRONOR.Calralio.IMediaManager;
using PRIRONOR.Calralio.Balance.Events;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;
using PRIRONOR.Calralio.Events;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.MC;
using PRIRONOR.Calralio.Sound;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity.MC
{
  /// <summary>
  /// Only passes the activity, notifier and media manager through to the base view model.
  /// </summary>
  public class McSensitivityTestActivityViewModel : Balance.Test.Sensitivity.MC.McSensitivityTestActivityViewModel
  {
    #region Constructor (Public)

    public McSensitivityTestActivityViewModel( Balance.Test.Sensitivity.MC.McSensitivityTestActivity activity,                                               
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
