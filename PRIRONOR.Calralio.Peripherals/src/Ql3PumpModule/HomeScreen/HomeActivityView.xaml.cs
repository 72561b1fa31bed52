/*
 * Code-behind for the home screen view; it only loads the XAML layout and adds no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.HomeScreen
{
    /// <summary>
    ///     Interaction logic for HomeActivityView.xaml
    /// </summary>
    public partial class HomeActivityView : ActivityView
    {
        public HomeActivityView()
        {
            InitializeComponent();
        }
    }
}
