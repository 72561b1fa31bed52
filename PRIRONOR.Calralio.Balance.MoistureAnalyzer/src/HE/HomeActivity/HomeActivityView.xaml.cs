/*
 * Code-behind for the start screen view of this model line; its constructor only loads the XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.HomeActivity
{
    public partial class HomeActivityView : ActivityView
    {
        public HomeActivityView()
        {
            InitializeComponent();
        }
    }
}
