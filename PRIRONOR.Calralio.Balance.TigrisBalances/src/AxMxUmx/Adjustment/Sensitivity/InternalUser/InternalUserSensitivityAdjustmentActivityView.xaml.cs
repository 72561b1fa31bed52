/*
 * Code-behind for the internal-user sensitivity adjustment view; the constructor only loads the
 * markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalUser
{
    public partial class InternalUserSensitivityAdjustmentActivityView : UserControl
    {
        public InternalUserSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
