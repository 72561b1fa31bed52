/*
 * Code-behind for the plain level-sensor adjustment view; it only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensor
{
    /// <summary>
    /// Interaction logic for LevelSensorAdjustmentActivityView.xaml
    /// </summary>
    public partial class LevelSensorAdjustmentActivityView : UserControl
    {
        public LevelSensorAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
