/*
 * Code-behind for the dDrive counter view; the constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SetCounters
{
  /// <summary>
  /// Interaction logic for SetCountersActivityView.xaml
  /// </summary>
  public partial class SetCountersActivityView : UserControl
  {
    public SetCountersActivityView()
    {
      InitializeComponent();
    }
  }
}
