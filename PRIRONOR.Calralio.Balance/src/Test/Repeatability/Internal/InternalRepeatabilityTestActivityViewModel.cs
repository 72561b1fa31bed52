using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.Internal
{
    /// <summary>
    /// Service activity for internal repeatability test.
    /// </summary>
    public class InternalRepeatabilityTestActivityViewModel
        : InternalRepeatabilitySeriesBaseTestActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalRepeatabilityTestActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The balance test service activity.</param>
        /// <param name="eventNotifier">
        /// The event notifier.
        /// Resolved from dependency injection container.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// ArgumentNullException will be thrown when <code>activity</code> is null.
        /// </exception>
        public InternalRepeatabilityTestActivityViewModel(InternalRepeatabilityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
