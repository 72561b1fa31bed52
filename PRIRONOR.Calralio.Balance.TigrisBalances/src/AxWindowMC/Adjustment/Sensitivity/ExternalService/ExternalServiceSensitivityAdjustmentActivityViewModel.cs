/*
 * Adapts the AxMxUmx external service sensitivity view model to the AxWindowMC activity by
 * requiring that activity type in its constructor; it adds no behaviour of its own.
 */
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalService
{
  public class ExternalServiceSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustmentActivityViewModel
  {
    public ExternalServiceSensitivityAdjustmentActivityViewModel(ExternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) 
      : base(activity, eventNotifier, mediaManager)
    {
    }
  }
}
