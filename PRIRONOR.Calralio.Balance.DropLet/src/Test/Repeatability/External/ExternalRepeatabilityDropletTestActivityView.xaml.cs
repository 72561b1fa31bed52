/*
 * Code-behind for the DropLet repeatability view; its constructor only builds the XAML-defined
 * component tree.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DropLet.Test.Repeatability.External
{
  public partial class ExternalRepeatabilityDropletTestActivityView : ActivityView
  {
    #region Constructors

    public ExternalRepeatabilityDropletTestActivityView()
    {
      InitializeComponent();
    }

    #endregion Constructors
  }
}
