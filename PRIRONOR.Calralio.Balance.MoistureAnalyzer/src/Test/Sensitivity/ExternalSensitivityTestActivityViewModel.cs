namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Sensitivity
{
    /// <summary>
    /// Adds nothing to the base view model; it exists so that this activity type resolves to its own view model.
    /// </summary>
    public class ExternalSensitivityTestActivityViewModel : PRIRONOR.Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivityViewModel
    {
        public ExternalSensitivityTestActivityViewModel(ExternalSensitivityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
