/*
 * Code-behind for the home screen view; it only loads the XAML-defined layout.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.HomeActivity
{
    /// <summary>
    /// Interaction logic for HomeActivityView.xaml
    /// </summary>
    public partial class HomeActivityView : ActivityView
    {
        public HomeActivityView()
        {
            InitializeComponent();
        }
    }
}
