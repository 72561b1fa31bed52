using System.Windows.Controls;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity
{
    /// <summary>
    /// Interaction logic for HomeActivityView.xaml
    /// </summary>
    public partial class HomeActivityView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HomeActivityView"/> class.
        /// </summary>
        public HomeActivityView()
        {
            // Loads the XAML markup for this view.
            InitializeComponent();
        }
    }
}
