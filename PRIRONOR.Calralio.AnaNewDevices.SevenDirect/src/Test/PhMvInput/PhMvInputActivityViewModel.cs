namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhMvInput
{
    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.PhMvInput;

    /// <summary>
    /// A viewmodel for the <see cref="PhMvInputActivity"/> class.
    /// </summary>
    public class PhMvInputActivityViewModel : PhMvInputBaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="PhMvInputActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="PhMvInputActivity"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        public PhMvInputActivityViewModel(PhMvInputActivity activity, ICore core)
            : base(activity, core)
        {
            // Nothing to do.
        }
    }
}
