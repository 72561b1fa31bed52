namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.ParameterCheck
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ParameterCheckActivityView.xaml
    /// </summary>
    public partial class ParameterCheckActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ParameterCheckActivityView"/> class.
        /// </summary>
        public ParameterCheckActivityView()
        {
            // InitializeComponent must run first, because it loads the XAML for this view and
            // creates the named elements and bindings that later code relies on.
            this.InitializeComponent();
        }
    }
}
