using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Test.Sensitivity.External
{
    /// <summary>
    /// External sensitivity test view model; adds nothing to the base.
    /// </summary>
    public class ExternalSensitivityTestActivityViewModel : SensitivityTestBaseActivityViewModel
    {
        public ExternalSensitivityTestActivityViewModel(ExternalSensitivityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
