/*
 * Code-behind for the external service sensitivity view. Its constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.ExternalServiceSensitivity
{
    /// <summary>
    /// Interaction logic for ExternalServiceSensitivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class ExternalServiceSensitivityAdjustmentActivityView : UserControl
    {
        public ExternalServiceSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
