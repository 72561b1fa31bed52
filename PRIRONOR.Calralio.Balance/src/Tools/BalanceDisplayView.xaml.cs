/*
 * Code-behind for the balance display view, which only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.Tools
{
    public partial class BalanceDisplayView : UserControl
    {
        public BalanceDisplayView()
        {
            InitializeComponent();
        }
    }
}
