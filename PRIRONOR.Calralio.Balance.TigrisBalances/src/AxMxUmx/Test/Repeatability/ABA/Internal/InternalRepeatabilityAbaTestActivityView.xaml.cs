/*
 * Code-behind for the internal repeatability ABA view. The constructor only loads the XAML markup,
 * and all behaviour comes from ActivityView.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.Internal
{
  /// <summary>
  /// Interaction logic for InternalRepeatabilityAbaTestActivityView.xaml
  /// </summary>
  public partial class InternalRepeatabilityAbaTestActivityView : ActivityView
  {
    public InternalRepeatabilityAbaTestActivityView()
    {
      InitializeComponent();
    }
  }
}
