namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.TemperaturePt1000
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TemperaturePt1000ActivityView.xaml
    /// </summary>
    public partial class TemperaturePt1000ActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="TemperaturePt1000ActivityView"/> class.
        /// </summary>
        public TemperaturePt1000ActivityView()
        {
            // InitializeComponent loads the generated XAML for this view, so nothing should read
            // its named elements or bindings before this call returns.
            this.InitializeComponent();
        }
    }
}
