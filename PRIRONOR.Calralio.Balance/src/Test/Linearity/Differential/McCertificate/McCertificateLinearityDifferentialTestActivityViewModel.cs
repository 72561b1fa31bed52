/*
 * Connects McCertificateLinearityDifferentialTestActivity to the same multi cell linearity
 * differential view model the plain variant uses; the activity, event notifier and media manager
 * go to the base unchanged.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Differential.McCertificate
{
    public class McCertificateLinearityDifferentialTestActivityViewModel :
        McLinearityDifferentialBaseTestActivityViewModel
    {
        public McCertificateLinearityDifferentialTestActivityViewModel(McCertificateLinearityDifferentialTestActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
