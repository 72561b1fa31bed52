using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Sensitivity.ExternalUser
{
    /// <summary>
    /// A view for external user sensitivity adjustment activity.
    /// </summary>
    public partial class ExternalUserSensitivityAdjustmentActivityView : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined layout for the external user step.
        /// </summary>
        public ExternalUserSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
