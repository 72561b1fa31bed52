/*
 * Code-behind for the DropLet sensitivity view; its constructor only builds the component tree
 * declared in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.DropLet.Test.Sensitivity.External
{
  public partial class ExternalSensitivityDropletTestActivityView : ActivityView
  {
    #region Constructors

    public ExternalSensitivityDropletTestActivityView()
    {
      InitializeComponent();
    }

    #endregion Constructors
  }
}
