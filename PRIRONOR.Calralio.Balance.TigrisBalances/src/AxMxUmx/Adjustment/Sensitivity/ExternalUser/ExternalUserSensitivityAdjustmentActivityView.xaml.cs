/*
 * Code-behind for the external user adjustment view, a UserControl whose constructor only loads
 * the XAML content through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalUser
{
    /// <summary>
    /// Interaction logic for ExternalUserSensitivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class ExternalUserSensitivityAdjustmentActivityView : UserControl
    {
        public ExternalUserSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
