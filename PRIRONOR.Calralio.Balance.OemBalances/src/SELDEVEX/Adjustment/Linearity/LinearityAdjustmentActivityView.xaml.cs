using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Linearity
{
    /// <summary>
    /// A view for  linearity adjustment activity.
    /// </summary>
    public partial class LinearityAdjustmentActivityView : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined layout for the linearity step.
        /// </summary>
        public LinearityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
