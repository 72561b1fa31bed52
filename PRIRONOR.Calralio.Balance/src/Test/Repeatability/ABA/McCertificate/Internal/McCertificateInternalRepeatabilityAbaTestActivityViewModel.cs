using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.Internal
{
    /// <summary>
    /// Service activity for McCertificate internal repeatability test.
    /// </summary>
    public class McCertificateInternalRepeatabilityAbaTestActivityViewModel
        : InternalRepeatabilityAbaBaseTestActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateInternalRepeatabilityAbaTestActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The balance test service activity.</param>
        /// <param name="eventNotifier">
        /// The event notifier.
        /// Resolved from dependency injection container.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// ArgumentNullException will be thrown when <code>activity</code> is null.
        /// </exception>
        public McCertificateInternalRepeatabilityAbaTestActivityViewModel(McCertificateInternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
