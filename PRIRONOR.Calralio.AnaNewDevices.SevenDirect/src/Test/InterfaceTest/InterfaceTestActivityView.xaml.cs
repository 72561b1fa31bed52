namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InterfaceTest
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InterfaceTestActivityView.xaml
    /// </summary>
    public partial class InterfaceTestActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="InterfaceTestActivityView"/> class.
        /// </summary>
        public InterfaceTestActivityView()
        {
            // InitializeComponent must run first, because it loads the XAML for this view and
            // creates the named elements and bindings that later code relies on.
            this.InitializeComponent();
        }
    }
}
