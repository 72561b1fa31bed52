/*
 * Code-behind for the adjustment activity view; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
namespace PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment
{
  /// <summary>
  /// StandardAdjustmentActivityView.xaml
  /// </summary>
  public partial class StandardAdjustmentActivityView
  {
    /// <summary>
    /// StandardAdjustmentActivityView constructor.
    /// </summary>
    public StandardAdjustmentActivityView()
    {
      InitializeComponent();
    }
  }
}
