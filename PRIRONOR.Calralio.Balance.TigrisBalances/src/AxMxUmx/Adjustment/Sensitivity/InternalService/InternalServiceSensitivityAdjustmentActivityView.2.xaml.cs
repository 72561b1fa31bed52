/*
 * Code-behind for the internal service sensitivity adjustment view; its constructor only loads the
 * XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalService
{
    /// <summary>
    /// Interaction logic for InternalServiceSensitivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class InternalServiceSensitivityAdjustmentActivityView : UserControl
    {
        public InternalServiceSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
