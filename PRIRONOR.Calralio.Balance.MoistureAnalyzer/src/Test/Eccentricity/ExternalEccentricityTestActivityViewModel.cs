namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Eccentricity
{
    /// <summary>
    /// Adds nothing to the base view model; it exists so that this activity type resolves to its own view model.
    /// </summary>
    public class ExternalEccentricityTestActivityViewModel : PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.EccentricityBaseTestActivityViewModel
    {
        public ExternalEccentricityTestActivityViewModel(ExternalEccentricityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
