/*
 * Code-behind for the general linearity adjustment view, built on ActivityView; it only loads its
 * XAML layout.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Linearity.General
{
    /// <summary>
    /// Interaction logic for GeneralLinearityAdjustmentActivityView.xaml
    /// </summary>
    public partial class GeneralLinearityAdjustmentActivityView : ActivityView
    {
        public GeneralLinearityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
