namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhTempNtc30kOhm
{
    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.PhTempNtc30kOhm;

    /// <summary>
    /// A viewmodel for the <see cref="PhTempNtc30kOhmActivity"/> class.
    /// </summary>
    public class PhTempNtc30kOhmActivityViewModel : PhTempNtc30kOhmBaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="PhTempNtc30kOhmActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="PhTempNtc30kOhmActivity"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        public PhTempNtc30kOhmActivityViewModel(PhTempNtc30kOhmActivity activity, ICore core)
            : base(activity, core)
        {
            // Nothing to do.
        }
    }
}
