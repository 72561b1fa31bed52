/*
 * Code-behind for the spindle compensation adjustment view, built on the shared activity view
 * base; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation
{
  /// <summary>
  /// Interaction logic for SpindleCompensationAdjustment2ActivityView.xaml
  /// </summary>
  public partial class SpindleCompensationAdjustment2ActivityView : PRIRONOR.Calralio.Style.Controls.ActivityView
  {
    public SpindleCompensationAdjustment2ActivityView()
    {
      // Builds the elements declared in the XAML.
      InitializeComponent();
    }
  }
}
