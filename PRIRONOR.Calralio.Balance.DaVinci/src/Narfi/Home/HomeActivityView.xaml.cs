/*
 * Code-behind for the home view; the constructor only builds the components defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.Home
{
  public partial class HomeActivityView : ActivityView
  {
    #region constructors

    public HomeActivityView()
    {
      InitializeComponent();
    }

    #endregion
  }
}
