/*
 * Code-behind for the generator interface calibration view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.GeneratorInterfaceCalibration
{
  public partial class GeneratorInterfaceCalibrationActivityView : UserControl
  {
    public GeneratorInterfaceCalibrationActivityView()
    {
      InitializeComponent();
    }
  }
}
