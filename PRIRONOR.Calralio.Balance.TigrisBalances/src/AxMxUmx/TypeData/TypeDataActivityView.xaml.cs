/*
 * Code-behind for the type-data view; its constructor only builds the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.TypeData
{
  public partial class TypeDataActivityView : UserControl
  {
    #region Constructor (Public)

    public TypeDataActivityView()
    {
      InitializeComponent();
    }

    #endregion
  }
}
