/*
 * Code-behind for the diagnostics view; it only loads the component defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.DiagnosticsTests
{
  /// <summary>
  /// Interaction for DiagnosticsActivityView
  /// </summary>
  public partial class DiagnosticsActivityView
  {
    public DiagnosticsActivityView()
    {
      InitializeComponent();
    }
  }
}
