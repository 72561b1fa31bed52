/*
 * Code-behind for the linearity adjustment view, a plain UserControl that only loads its markup.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Linearity
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LinearityAdjustmentActivityView.xaml
    /// </summary>
    public partial class LinearityAdjustmentActivityView : UserControl
    {
        public LinearityAdjustmentActivityView()
        {
            this.InitializeComponent();
        }
    }
}
