/*
 * Code-behind for the external service sensitivity adjustment view; it derives from ActivityView
 * and only loads its XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;


namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService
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
