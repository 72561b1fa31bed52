/*
 * Code-behind for the external-user sensitivity adjustment view; its constructor only loads the
 * XAML-defined content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.CALDANOR.Adjustment.Sensitivity.ExternalUser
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
