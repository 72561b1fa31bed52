/*
 * Code-behind for the level sensitivity adjustment view; it only loads its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.LevelSensitivity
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
