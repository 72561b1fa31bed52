/*
 * Code-behind for the EasyVis home view; the constructor just loads its XAML via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyVis.HomeActivity
{
    public partial class HomeActivityView : UserControl
    {
        public HomeActivityView()
        {
            InitializeComponent();
        }
    }
}
