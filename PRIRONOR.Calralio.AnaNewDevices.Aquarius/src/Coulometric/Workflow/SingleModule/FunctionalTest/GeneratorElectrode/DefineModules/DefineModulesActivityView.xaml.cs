/*
 * Code-behind for the functional test's define-modules view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules
{
  public partial class DefineModulesActivityView : UserControl
  {
    public DefineModulesActivityView()
    {
      InitializeComponent();
    }
  }
}
