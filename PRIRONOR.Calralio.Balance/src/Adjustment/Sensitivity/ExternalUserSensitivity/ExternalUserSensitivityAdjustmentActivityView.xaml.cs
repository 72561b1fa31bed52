/*
 * Code-behind for the external user sensitivity adjustment view; the constructor only loads its
 * XAML content via InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity
{
    /// <summary>
    /// Interaction logic for ExternalUserSensitivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class ExternalUserSensitivityAdjustmentActivityView : ActivityView
    {
        public ExternalUserSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
