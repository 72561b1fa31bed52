namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.ConductivityInput
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConductivityInputActivityView.xaml
    /// </summary>
    public partial class ConductivityInputActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ConductivityInputActivityView"/> class.
        /// </summary>
        public ConductivityInputActivityView()
        {
            // InitializeComponent loads this view's XAML and must run before any code uses the
            // named elements or bindings it creates.
            this.InitializeComponent();
        }
    }
}
