/*
 * Code-behind for the home screen view, which only loads its XAML-defined components.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.HomeScreen
{
    public partial class HomeActivityView : ActivityView
    {
        public HomeActivityView()
        {
            InitializeComponent();
        }
    }
}
