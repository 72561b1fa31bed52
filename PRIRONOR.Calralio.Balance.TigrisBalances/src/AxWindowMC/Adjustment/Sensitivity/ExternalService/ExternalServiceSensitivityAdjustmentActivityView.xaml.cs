/*
 * WPF code-behind whose constructor only calls InitializeComponent to build the control from its
 * XAML markup; it holds no logic.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalService
{
  /// <summary>
  /// Interaction logic for ExternalServiceSensitivityAdjustmentActivityView.xaml
  /// </summary>
  public partial class ExternalServiceSensitivityAdjustmentActivityView : UserControl
  {
    public ExternalServiceSensitivityAdjustmentActivityView()
    {
      InitializeComponent();
    }
  }
}
