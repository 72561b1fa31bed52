namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.USP645
{
    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.USP645;

    /// <summary>
    /// A view model for the <see cref="USP645Activity"/> class.
    /// </summary>
    public class USP645ActivityViewModel : USP645BaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="USP645ActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="USP645Activity"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        public USP645ActivityViewModel(USP645Activity activity, ICore core)
            : base(activity, core)
        {
            // Nothing to do.
        }
    }
}
