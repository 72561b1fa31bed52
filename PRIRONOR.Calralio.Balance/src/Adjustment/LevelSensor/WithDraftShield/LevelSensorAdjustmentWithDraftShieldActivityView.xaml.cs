/*
 * Code-behind for the draft-shield level-sensor adjustment view; it only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensor.WithDraftShield
{
    /// <summary>
    /// Interaction logic for LevelSensorAdjustmentWithDraftShieldActivityView.xaml
    /// </summary>
    public partial class LevelSensorAdjustmentWithDraftShieldActivityView : UserControl
    {
        public LevelSensorAdjustmentWithDraftShieldActivityView()
        {
            InitializeComponent();
        }
    }
}
