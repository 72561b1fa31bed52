namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.ParameterCheck
{
    using BaseClasses.Checklist.ParameterCheck;

    /// <summary>
    /// View model for the ParameterCheck activity.
    /// </summary>
    public class ParameterCheckActivityViewModel : ParameterCheckBaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ParameterCheckActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="ParameterCheckActivity"/> class.</param>
        /// <param name="mediaManager">Reference to <see cref="IMediaManager"/> class.</param>
        public ParameterCheckActivityViewModel(ParameterCheckActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
