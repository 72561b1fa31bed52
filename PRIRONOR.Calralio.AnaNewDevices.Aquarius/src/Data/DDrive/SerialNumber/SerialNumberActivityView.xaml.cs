/*
 * Code-behind for the dDrive serial number view; the constructor only loads the XAML layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SerialNumber
{
  /// <summary>
  /// Interaction logic for SerialNumberActivityView.xaml
  /// </summary>
  public partial class SerialNumberActivityView : UserControl
  {
    public SerialNumberActivityView()
    {
      InitializeComponent();
    }
  }
}
