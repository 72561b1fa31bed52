using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.Internal
{
    /// <summary>
    /// Service activity for internal repeatability test.
    /// </summary>
    public class InternalRepeatabilityAbaTestActivityViewModel
        : InternalRepeatabilityAbaBaseTestActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalRepeatabilityAbaTestActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The balance test service activity.</param>
        /// <param name="eventNotifier">
        /// The event notifier.
        /// Resolved from dependency injection container.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// ArgumentNullException will be thrown when <code>activity</code> is null.
        /// </exception>
        public InternalRepeatabilityAbaTestActivityViewModel(InternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager) {
        }

        /// <summary>
        /// Overrides the base check so that this variant offers its link only when the document
        /// under this key is available to the media manager.
        /// </summary>
        public override bool HasOpenDaVinciSopLink
        {
            get
            {
                return this.MediaManager.IsDocumentAvailable("DaVinciMassComparatorSopManufacturerToleranceNumber");
            }
        }
    }
}
