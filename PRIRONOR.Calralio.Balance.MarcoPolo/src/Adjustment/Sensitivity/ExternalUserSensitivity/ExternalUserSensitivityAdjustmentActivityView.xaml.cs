/*
 * Code-behind for the external user sensitivity view, a plain UserControl whose constructor only
 * loads its XAML layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity
{
    public partial class ExternalUserSensitivityAdjustmentActivityView : UserControl
    {
        public ExternalUserSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
