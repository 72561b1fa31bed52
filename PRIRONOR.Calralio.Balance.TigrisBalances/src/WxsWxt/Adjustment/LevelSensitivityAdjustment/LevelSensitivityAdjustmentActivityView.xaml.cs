/*
 * Code-behind that only loads the XAML layout for the level sensitivity adjustment screen, with no
 * extra logic.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Adjustment.LevelSensitivityAdjustment
{
    /// <summary>
    /// Interaction logic for LevelSensitivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class LevelSensitivityAdjustmentActivityView : UserControl
    {
        public LevelSensitivityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
