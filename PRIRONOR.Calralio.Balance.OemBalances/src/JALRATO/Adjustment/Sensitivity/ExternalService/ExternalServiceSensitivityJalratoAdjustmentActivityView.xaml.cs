/*
 * Code-behind for the external service sensitivity adjustment view; the constructor only builds
 * the XAML component tree.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Style.Controls;
    using System.Windows.Controls;

    public partial class ExternalServiceSensitivityJalratoAdjustmentActivityView : ActivityView
    {
        public ExternalServiceSensitivityJalratoAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
