/*
 * Code-behind for the serial number activity view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SerialNumber
{
  public partial class SerialNumberActivityView : UserControl
  {
    public SerialNumberActivityView()
    {
      InitializeComponent();
    }
  }
}
