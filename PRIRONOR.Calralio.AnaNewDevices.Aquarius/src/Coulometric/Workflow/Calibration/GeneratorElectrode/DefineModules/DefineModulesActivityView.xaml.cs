/*
 * Code-behind for the calibration's define-modules view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.DefineModules
{
  public partial class DefineModulesActivityView : UserControl
  {
    public DefineModulesActivityView()
    {
      InitializeComponent();
    }
  }
}
