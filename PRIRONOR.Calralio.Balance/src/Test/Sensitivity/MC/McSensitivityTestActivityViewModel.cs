using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC;

namespace PRIRONOR.Calralio.Balance.Test.Sensitivity.MC
{
    /// <summary>
    /// View model for McService service activity.
    /// </summary>
    public class McSensitivityTestActivityViewModel
        : McSensitivityBaseTestActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McSensitivityTestActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The balance test service activity.</param>
        /// <param name="eventNotifier">
        /// The event notifier.
        /// Resolved from dependency injection container.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// ArgumentNullException will be thrown when <code>activity</code> is null.
        /// </exception>
        public McSensitivityTestActivityViewModel(McSensitivityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
