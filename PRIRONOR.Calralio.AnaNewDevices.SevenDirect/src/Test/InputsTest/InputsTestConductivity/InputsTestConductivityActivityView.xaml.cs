namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest.InputsTestConductivity
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InputsTestConductivityActivityView.xaml
    /// </summary>
    public partial class InputsTestConductivityActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="InputsTestConductivityActivityView"/> class.
        /// </summary>
        public InputsTestConductivityActivityView()
        {
            // InitializeComponent is generated from the XAML and builds the element tree, so any
            // added logic must come after this call.
            this.InitializeComponent();
        }
    }
}
