/*
 * Code-behind for the PBK home view, an ActivityView whose constructor only loads the component
 * tree defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK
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
