/*
 * Code-behind for the internal-service sensitivity adjustment view; the constructor only loads the
 * markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalService
{
    public partial class InternalServiceSensitivityAdjustmentActivityView : UserControl
    {
        public InternalServiceSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
