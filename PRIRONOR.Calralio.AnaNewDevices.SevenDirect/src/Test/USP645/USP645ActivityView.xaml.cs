namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.USP645
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for USP645ActivityView.xaml
    /// </summary>
    public partial class USP645ActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="USP645ActivityView"/> class.
        /// </summary>
        public USP645ActivityView()
        {
            // Building the XAML tree here comes first, since named elements and bindings do not
            // exist until InitializeComponent has loaded the markup.
            this.InitializeComponent();
        }
    }
}
