/*
 * WPF code-behind for the activity view; the constructor only builds the element tree declared in
 * the matching XAML.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC
{
  /// <summary>
  /// Interaction logic for McEccentricityBaseTestActivityView.xaml
  /// </summary>
  public partial class McEccentricityBaseTestActivityView : ActivityView
  {
    public McEccentricityBaseTestActivityView()
    {
      InitializeComponent();
    }
  }
}
