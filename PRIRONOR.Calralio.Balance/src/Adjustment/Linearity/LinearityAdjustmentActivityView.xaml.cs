/*
 * Code-behind for the linearity adjustment view, built on ActivityView; it only loads its XAML
 * layout.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Linearity
{
    /// <summary>
    /// Interaction logic for LinearityAdjustmentActivityView.xaml
    /// </summary>
    public partial class LinearityAdjustmentActivityView : ActivityView
    {
        public LinearityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
