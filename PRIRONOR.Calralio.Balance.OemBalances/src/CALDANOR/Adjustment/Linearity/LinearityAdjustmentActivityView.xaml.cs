/*
 * Code-behind for the linearity adjustment view; its constructor only loads the component tree
 * defined in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Linearity
{
    /// <summary>
    /// Interaction logic for LinearityAdjustmentActivityView.xaml
    /// </summary>
    public partial class LinearityAdjustmentActivityView : UserControl
    {
        public LinearityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
