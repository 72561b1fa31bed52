/*
 * Code-behind for the home view; its constructor only loads the XAML.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX
{
    using PRIRONOR.Calralio.Style.Controls;

    public partial class HomeActivityView : ActivityView
    {
        public HomeActivityView()
        {
            InitializeComponent();
        }
    }
}
