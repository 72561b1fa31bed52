/*
 * Code-behind for the external user sensitivity view, a plain UserControl whose constructor only
 * loads its XAML.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalUser
{
    using System.Windows.Controls;

    public partial class ExternalUserSensitivityJalratoAdjustmentActivityView : UserControl
    {
        public ExternalUserSensitivityJalratoAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
