namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhMvInput
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PhMvInputActivityView.xaml
    /// </summary>
    public partial class PhMvInputActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="PhMvInputActivityView"/> class.
        /// </summary>
        public PhMvInputActivityView()
        {
            // Loading the XAML here creates every named element and binding, so any later
            // constructor code must follow this call.
            this.InitializeComponent();
        }
    }
}
