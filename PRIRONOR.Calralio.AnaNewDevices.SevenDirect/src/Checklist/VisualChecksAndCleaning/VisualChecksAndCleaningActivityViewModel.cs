namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.VisualChecksAndCleaning
{
    using BaseClasses.Checklist.VisualChecksAndCleaning;

    /// <summary>
    /// View model for the VisualChecksAndCleaning activity.
    /// </summary>
    public class VisualChecksAndCleaningActivityViewModel : VisualChecksAndCleaningBaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="VisualChecksAndCleaningActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="VisualChecksAndCleaningActivity"/> class.</param>
        /// <param name="mediaManager">Reference to <see cref="IMediaManager"/> class.</param>
        public VisualChecksAndCleaningActivityViewModel(VisualChecksAndCleaningActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
