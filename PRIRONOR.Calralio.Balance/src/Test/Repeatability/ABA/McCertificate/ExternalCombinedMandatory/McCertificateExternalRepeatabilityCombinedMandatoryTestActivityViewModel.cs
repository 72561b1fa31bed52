using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalCombinedMandatory
{
    /// <summary>
    /// Service activity for McCertificate external repeatability test.
    /// </summary>
    public class McCertificateExternalRepeatabilityCombinedMandatoryTestActivityViewModel
        : ExternalRepeatabilityCombinedBaseTestActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateExternalRepeatabilityCombinedMandatoryTestActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The balance test service activity.</param>
        /// <param name="eventNotifier">
        /// The event notifier.
        /// Resolved from dependency injection container.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// ArgumentNullException will be thrown when <code>activity</code> is null.
        /// </exception>
        public McCertificateExternalRepeatabilityCombinedMandatoryTestActivityViewModel(McCertificateExternalRepeatabilityCombinedMandatoryTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager) {
        }
    }
}
