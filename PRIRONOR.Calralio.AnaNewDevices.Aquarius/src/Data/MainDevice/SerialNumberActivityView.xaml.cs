/*
 * Code-behind for the main device serial number view; the constructor only calls
 * InitializeComponent to load the view's markup-defined content.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
  #region MainDevice

  namespace SerialNumber
  {
    /// <summary>
    /// Interaction logic for SerialNumberActivityView.xaml
    /// </summary>
    public partial class SerialNumberActivityView
    {
      public SerialNumberActivityView()
      {
        InitializeComponent();
      }
    }
  }
  #endregion
}
