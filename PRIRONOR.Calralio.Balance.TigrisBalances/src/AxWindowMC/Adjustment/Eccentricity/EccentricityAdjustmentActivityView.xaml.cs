/*
 * WPF code-behind whose constructor only calls InitializeComponent to build the control from its
 * XAML markup; it holds no logic.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Eccentricity
{
  /// <summary>
  /// Interaction logic for EccentricityAdjustmentActivityView.xaml
  /// </summary>
  public partial class EccentricityAdjustmentActivityView : UserControl
  {
    public EccentricityAdjustmentActivityView()
    {
      InitializeComponent();
    }
  }
}
