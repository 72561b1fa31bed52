namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InputsTestActivityView.xaml
    /// </summary>
    public partial class InputsTestActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="InputsTestActivityView"/> class.
        /// </summary>
        public InputsTestActivityView()
        {
            // Loading the XAML here creates every named element and binding, so any later
            // constructor code must follow this call.
            this.InitializeComponent();
        }
    }
}
