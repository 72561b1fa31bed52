/*
 * Code-behind for the internal service sensitivity view. The constructor only calls
 * InitializeComponent to load the layout declared in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalServiceSensitivity
{
    /// <summary>
    /// Interaction logic for InternalServiceSensitivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class InternalServiceSensitivityAdjustmentActivityView : UserControl
    {
        public InternalServiceSensitivityAdjustmentActivityView()
        {
            this.InitializeComponent();
        }
    }
}
