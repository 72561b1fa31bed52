/*
 * Code-behind for the balance readout view; it only builds the component tree defined in markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.IndustryBalances.BalanceDisplay
{
    /// <summary>
    /// Interaction logic for BalanceDisplayView.xaml
    /// </summary>
    public partial class BalanceDisplayView : UserControl
    {
        public BalanceDisplayView()
        {
            InitializeComponent();
        }
    }
}
