/*
 * Code-behind for the main device counters view; its constructor does nothing except call
 * InitializeComponent, which builds the view's markup-defined content.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.SetCounters;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
  #region MainDevice

  namespace SetCounters
  {
    /// <summary>
    /// Interaction logic for SetCountersActivityView.xaml
    /// </summary>
    public partial class SetCountersActivityView
    {
      public SetCountersActivityView()
      {
        InitializeComponent();
      }
    }
  }
  #endregion
}
