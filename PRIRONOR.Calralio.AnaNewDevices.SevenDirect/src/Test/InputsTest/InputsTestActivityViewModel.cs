namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest
{   
    using BaseClasses.CustomerReportXmlGenerators;
    using BaseClasses.Test.InputsTest;

    /// <summary>
    /// Test activity view model for the inputs-test.
    /// </summary>
    /// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InputsTest.InputsTestBaseActivityViewModel" />
    public class InputsTestActivityViewModel : InputsTestBaseActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InputsTestActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="InputsTestActivity"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        public InputsTestActivityViewModel(InputsTestActivity activity, ICore core)
            : base(activity, core)
        {
            // Nothing to do.
        }
    }
}
