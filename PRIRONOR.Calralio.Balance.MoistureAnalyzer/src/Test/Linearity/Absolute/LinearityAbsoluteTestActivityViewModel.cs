namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Linearity.Absolute
{
    /// <summary>
    /// Adds nothing to the base view model; it exists so that this activity type resolves to its own view model.
    /// </summary>
    public class LinearityAbsoluteTestActivityViewModel : PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute.LinearityAbsoluteBaseTestActivityViewModel
    {
        public LinearityAbsoluteTestActivityViewModel(LinearityAbsoluteTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
