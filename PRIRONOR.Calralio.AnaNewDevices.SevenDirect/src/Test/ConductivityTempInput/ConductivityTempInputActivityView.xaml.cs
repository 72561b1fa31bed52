namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.ConductivityTempInput
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConductivityTempInputActivityView.xaml
    /// </summary>
    public partial class ConductivityTempInputActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ConductivityTempInputActivityView"/> class.
        /// </summary>
        public ConductivityTempInputActivityView()
        {
            // InitializeComponent builds this view from its XAML, and the named elements and
            // bindings exist only once that call has returned.
            this.InitializeComponent();
        }
    }
}
