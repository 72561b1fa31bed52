/*
 * Code-behind for the generator interface adjustment view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.GeneratorInterface.GeneratorInterfaceAdjustment
{
  public partial class GeneratorInterfaceAdjustmentActivityView : UserControl
  {
    public GeneratorInterfaceAdjustmentActivityView()
    {
      InitializeComponent();
    }
  }
}
