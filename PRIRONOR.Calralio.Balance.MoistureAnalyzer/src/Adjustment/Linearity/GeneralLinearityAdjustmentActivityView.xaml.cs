/*
 * Code-behind for the general linearity adjustment view; it only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Linearity
{
    public partial class GeneralLinearityAdjustmentActivityView : UserControl
    {
        public GeneralLinearityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
