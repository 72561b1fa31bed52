/*
 * Code-behind for the linearity adjustment view; its constructor only loads the XAML component
 * tree.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Linearity
{
    using PRIRONOR.Calralio.Style.Controls;

    public partial class LinearityJalratoAdjustmentActivityView : ActivityView
    {
        public LinearityJalratoAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
