namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest.InputsTestResistivity
{
    using BaseClasses.CustomerReportXmlGenerators;
    using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InputsTest;

    /// <summary>
    /// A viewmodel for the <see cref="InputsTestResistivityActivity"/> class.
    /// </summary>
    public class InputsTestResistivityActivityViewModel : InputsTestBaseActivityViewModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="InputsTestResistivityActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Reference to <see cref="InputsTestResistivityActivity"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        public InputsTestResistivityActivityViewModel(InputsTestResistivityActivity activity, ICore core)
            : base(activity, core)
        {
            // Nothing to do.
        }
    }
}
