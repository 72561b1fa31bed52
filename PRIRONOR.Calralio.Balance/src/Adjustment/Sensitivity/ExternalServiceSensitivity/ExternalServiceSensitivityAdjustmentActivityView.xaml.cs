/*
 * Code-behind for the external service sensitivity adjustment view; its constructor only builds
 * the XAML-defined element tree through InitializeComponent.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity
{
    /// <summary>
    /// Interaction logic for ExternalServiceSensitivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class ExternalServiceSensitivityAdjustmentActivityView : ActivityView
    {
        public ExternalServiceSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
