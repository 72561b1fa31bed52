namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhTempNtc30kOhm
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PhTempNtc30kOhmActivityView.xaml
    /// </summary>
    public partial class PhTempNtc30kOhmActivityView : UserControl
    {
        /// <summary>
        /// Initialize a new instance of <see cref="PhTempNtc30kOhmActivityView"/> class.
        /// </summary>
        public PhTempNtc30kOhmActivityView()
        {
            // InitializeComponent loads this view's XAML and must run before any code uses the
            // named elements or bindings it creates.
            this.InitializeComponent();
        }
    }
}
