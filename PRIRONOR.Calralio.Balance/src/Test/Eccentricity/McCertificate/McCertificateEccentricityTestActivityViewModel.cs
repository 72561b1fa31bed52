/*
 * Connects the certificate eccentricity activity to the shared multi cell eccentricity view model;
 * the constructor's parameter type restricts it to McCertificateEccentricityTestActivity and
 * forwards everything unchanged.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC;

namespace PRIRONOR.Calralio.Balance.Test.Eccentricity.McCertificate
{
    public class McCertificateEccentricityTestActivityViewModel : McEccentricityBaseTestActivityViewModel
    {
        public McCertificateEccentricityTestActivityViewModel(
            McCertificateEccentricityTestActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
