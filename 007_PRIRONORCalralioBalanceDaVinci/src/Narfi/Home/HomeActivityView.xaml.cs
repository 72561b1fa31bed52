using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Style.Mvvm;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.Home
{
  public partial class HomeActivityView : ActivityView
  {
    #region constructors

    /// <summary>
    /// Code-behind only loads the XAML.
    /// </summary>
    public HomeActivityView()
    {
      InitializeComponent();
    }

    #endregion
  }
}
