/*
 * Code-behind for the set counters activity view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SetCounters
{
  public partial class SetCountersActivityView : UserControl
  {
    public SetCountersActivityView()
    {
      InitializeComponent();
    }
  }
}
