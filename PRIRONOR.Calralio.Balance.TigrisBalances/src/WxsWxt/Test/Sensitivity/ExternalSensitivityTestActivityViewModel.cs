/*
 * Ties the shared external sensitivity view model to the terminal-aware activity; the constructor
 * accepts only that type and hands all arguments to the base unchanged.
 */
using PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Test.Sensitivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Test.Sensitivity
{
    public class ExternalSensitivityTestActivityViewModel : Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivityViewModel
    {
        public ExternalSensitivityTestActivityViewModel(ExternalSensitivityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
