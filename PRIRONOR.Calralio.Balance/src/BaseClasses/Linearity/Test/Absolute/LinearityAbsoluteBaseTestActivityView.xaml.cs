/*
 * Code-behind for the absolute linearity test view; the constructor only loads its XAML layout.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute
{
  public partial class LinearityAbsoluteBaseTestActivityView : ActivityView
  {
    public LinearityAbsoluteBaseTestActivityView()
    {
      InitializeComponent();

    }
  }
}
