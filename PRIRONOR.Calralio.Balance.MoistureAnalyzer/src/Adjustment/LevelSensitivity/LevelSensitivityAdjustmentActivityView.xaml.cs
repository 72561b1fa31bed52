/*
 * Code-behind for the level-sensitivity adjustment view, a plain UserControl that only loads its
 * XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.LevelSensitivity
{
    public partial class LevelSensitivityAdjustmentActivityView : UserControl
    {
        public LevelSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
