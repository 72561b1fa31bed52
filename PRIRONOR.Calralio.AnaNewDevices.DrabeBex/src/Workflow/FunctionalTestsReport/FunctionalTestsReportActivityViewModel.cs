namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTestsReport
{
    using Style;
    using Properties;

    /// <summary>
    /// The ViewModel for the functional tests report activity.
    /// </summary>
    public class FunctionalTestsReportActivityViewModel : DrabeBexBaseWorkflowExecutableActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionalTestsReportActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="mediaManager">a media manager.</param>
        public FunctionalTestsReportActivityViewModel(
            FunctionalTestsReportActivity activity,
            IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            // Checked after the base constructor has already received the activity, so the base
            // call runs before this rejection.
            if (activity == null)
            {
                throw new System.ArgumentNullException(nameof(activity));
            }

            // Kept as the concrete report activity type for use by this view model.
            this._activity = activity;
        }
    }
}
