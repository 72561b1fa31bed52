namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest.InputsTestResistivity
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InputsTestResistivityActivityView.xaml
    /// </summary>
    public partial class InputsTestResistivityActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="InputsTestResistivityActivityView"/> class.
        /// </summary>
        public InputsTestResistivityActivityView()
        {
            // InitializeComponent builds this view from its XAML, and the named elements and
            // bindings exist only once that call has returned.
            this.InitializeComponent();
        }
    }
}
