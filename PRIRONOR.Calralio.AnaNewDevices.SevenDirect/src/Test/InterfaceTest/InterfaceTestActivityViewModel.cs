namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InterfaceTest
{
    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.InterfaceTest;

    /// <summary>
    /// A viewmodel for the <see cref="InterfaceTestActivity"/> class.
    /// </summary>
    public class InterfaceTestActivityViewModel : InterfaceTestBaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="InterfaceTestActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="InterfaceTestActivity"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        public InterfaceTestActivityViewModel(InterfaceTestActivity activity, ICore core)
            : base(activity, core)
        {
            // Nothing to do.
        }
    }
}
