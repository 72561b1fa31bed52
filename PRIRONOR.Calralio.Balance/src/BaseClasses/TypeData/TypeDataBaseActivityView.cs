/*
 * Code-behind for a WPF activity view where each radio button carries a Tdnr as its DataContext;
 * checking one selects the matching type data set in the view model, trying the main sets before
 * the terminal sets.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
  /// <summary>
  /// Interaktionslogik für TypeDataBaseActivityView.xaml
  /// </summary>
  public partial class TypeDataBaseActivityView : ActivityView
  {
    public TypeDataBaseActivityView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Selects the type data set that belongs to the checked radio button
    /// </summary>
    private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
    {
      var radioButton = (RadioButton) sender;
      var viewModel = (TypeDataBaseActivityViewModel) DataContext;

      viewModel.IsTypeDataSetFromList = false;

      // The main sets win whenever they hold a set with this Tdnr.
      if (viewModel.MainTypeDataSets != null &&
          viewModel.MainTypeDataSets.Any(o => o.Tdnr == (Tdnr) radioButton.DataContext))
      {
        viewModel.SelectedTypeDataSet = viewModel.MainTypeDataSets.First(o => o.Tdnr == (Tdnr) radioButton.DataContext);
      }
      else
      {
        // Reached when the main sets are null or lack this Tdnr; if the terminal sets are null
        // too, the selection stays unchanged.
        if (viewModel.TerminalTypeDataSets != null)
          viewModel.SelectedTypeDataSet =
          viewModel.TerminalTypeDataSets.First(o => o.Tdnr == (Tdnr) radioButton.DataContext);
      }
    }
  }
}
