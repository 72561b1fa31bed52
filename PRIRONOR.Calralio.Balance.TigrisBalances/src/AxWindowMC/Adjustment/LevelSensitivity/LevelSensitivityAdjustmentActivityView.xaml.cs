/*
 * WPF code-behind whose constructor only calls InitializeComponent to build the control from its
 * XAML markup; it holds no logic.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.LevelSensitivity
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
