/*
 * Code-behind for the DDrive adjustment view; its only work is loading the XAML markup through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive
{
  public partial class DDriveAdjustmentActivityView : UserControl
  {
    #region constructors

    public DDriveAdjustmentActivityView()
    {
      InitializeComponent();
    }
    #endregion
  }
}
