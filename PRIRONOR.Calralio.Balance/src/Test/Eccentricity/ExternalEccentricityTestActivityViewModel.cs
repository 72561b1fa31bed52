/*
 * Binds the external eccentricity activity to the shared eccentricity view model, and the
 * constructor's typed parameter means only an ExternalEccentricityTestActivity reaches the base.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test;

namespace PRIRONOR.Calralio.Balance.Test.Eccentricity
{
    public class ExternalEccentricityTestActivityViewModel : EccentricityBaseTestActivityViewModel
    {
        public ExternalEccentricityTestActivityViewModel(
            ExternalEccentricityTestActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
