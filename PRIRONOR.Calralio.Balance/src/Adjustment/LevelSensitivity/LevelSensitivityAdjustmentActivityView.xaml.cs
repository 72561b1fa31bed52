/*
 * Code-behind for the level sensitivity view; it only builds the view's XAML-defined content
 * through InitializeComponent and adds no logic of its own.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity
{
    /// <summary>
    /// Interaction logic for LevelSensitivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class LevelSensitivityAdjustmentActivityView : ActivityView
    {
        public LevelSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }

}
