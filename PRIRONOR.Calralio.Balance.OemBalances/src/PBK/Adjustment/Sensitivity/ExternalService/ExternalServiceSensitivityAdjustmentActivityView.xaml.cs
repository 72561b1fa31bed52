/*
 * Code-behind for the external sensitivity adjustment view, a plain UserControl whose constructor
 * only loads its markup through InitializeComponent.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Sensitivity.ExternalService
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ExternalServiceSensitivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class ExternalServiceSensitivityAdjustmentActivityView : UserControl
    {
        public ExternalServiceSensitivityAdjustmentActivityView()
        {
            this.InitializeComponent();
        }
    }
}
