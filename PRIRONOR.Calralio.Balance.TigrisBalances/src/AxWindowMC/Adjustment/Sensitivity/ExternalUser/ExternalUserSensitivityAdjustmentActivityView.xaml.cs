/*
 * WPF code-behind whose constructor only calls InitializeComponent to build the control from its
 * XAML markup; it holds no logic.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalUser
{
  /// <summary>
  /// Interaction logic for ExternalUserSensitivityAdjustmentActivityView.xaml
  /// </summary>
  public partial class ExternalUserSensitivityAdjustmentActivityView : UserControl
  {
    public ExternalUserSensitivityAdjustmentActivityView()
    {
      InitializeComponent();
    }
  }
}
