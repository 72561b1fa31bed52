/*
 * Code-behind for the home activity view; the constructor only loads the content defined in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

using ActivityView = PRIRONOR.Calralio.Style.Controls.ActivityView;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
    /// <summary>
    /// Interaction logic for HomeActivityView.xaml
    /// </summary>
    public partial class HomeActivityView : ActivityView
    {
        public HomeActivityView()
        {
            this.InitializeComponent();
        }
    }
}
