using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Sensitivity.ExternalService
{
    /// <summary>
    /// A view for external service sensitivity adjustment activity.
    /// </summary>
    public partial class ExternalServiceSensitivityAdjustmentActivityView : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined layout for the external service step.
        /// </summary>
        public ExternalServiceSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
