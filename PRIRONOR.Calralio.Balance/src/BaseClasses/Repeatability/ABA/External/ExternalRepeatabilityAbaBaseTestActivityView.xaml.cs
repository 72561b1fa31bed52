/*
 * Code-behind for the activity view; its constructor only loads the XAML-defined layout.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External
{
  public partial class ExternalRepeatabilityAbaBaseTestActivityView : ActivityView
  {
    public ExternalRepeatabilityAbaBaseTestActivityView()
    {
      InitializeComponent();
    }
  }
}
