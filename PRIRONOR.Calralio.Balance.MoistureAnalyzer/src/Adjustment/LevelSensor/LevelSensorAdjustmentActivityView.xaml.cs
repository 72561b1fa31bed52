/*
 * Code-behind of the level sensor adjustment view, deriving from ActivityView; all layout and
 * bindings come from its XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.LevelSensor
{
    public partial class LevelSensorAdjustmentActivityView : ActivityView
    {
        /// <summary>
        /// Code-behind only loads the XAML.
        /// </summary>
        public LevelSensorAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
