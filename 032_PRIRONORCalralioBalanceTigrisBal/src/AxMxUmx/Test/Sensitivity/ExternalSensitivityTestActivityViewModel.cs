using System.Windows;
using Prism.Commands;
using IMediaManager = PRIRONOR.Calralio.IMediaManager;
using PRIRONOR.Calralio.Balance.Events;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;
using PRIRONOR.Calralio.Events;
using PRIRONOR.Calralio.Survey;
using PRIRONOR.Calralio.Workflow.Events;
using IImageCaptureDevice = PRIRONOR.Calralio.Balance.Weighing.IImageCaptureDevice;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity
{
  /// <summary>
  /// Reuses the base view model unchanged for this balance family.
  /// </summary>
  public class ExternalSensitivityTestActivityViewModel : Balance.Test.Sensitivity.ExternalSensitivityTestActivityViewModel
  {
    #region Constructor (Public)

    public ExternalSensitivityTestActivityViewModel( Balance.Test.Sensitivity.ExternalSensitivityTestActivity activity,                                                    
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
