using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.HomeActivity
{
    /// <summary>
    /// Balance activity view
    /// </summary>
    public partial class HomeActivityView
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public HomeActivityView()
        {
            // Loads the XAML-defined layout for the home screen.
            InitializeComponent();
        }
    }
}
