/*
 * Code-behind for the type-data view. When a radio button bound to a TDNR is checked, it chooses
 * the matching type-data set on the view model. It looks in the main sets first and then in the
 * terminal sets, and it marks the choice as not coming from the list.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using static System.String;
using Binding = System.Windows.Data.Binding;

namespace PRIRONOR.Calralio.Balance.OemBalances.TypeData
{
    /// <summary>
    /// Interaction logic for TypeDataActivityView.xaml
    /// </summary>
    public partial class TypeDataActivityView : ActivityView
    {
        public TypeDataActivityView()
        {
            InitializeComponent();
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            RadioButton button = (RadioButton)sender;
            TypeDataActivityViewModel viewModel = (TypeDataActivityViewModel)DataContext;
            viewModel.IsTypeDataSetFromList = false;
            // A TDNR found among the main sets takes priority; otherwise the terminal sets are
            // searched, and First throws if no set there matches.
            if (viewModel.MainTypeDataSets != null && viewModel.MainTypeDataSets.Any(o => o.Tdnr == (Tdnr)button.DataContext))
            {
                viewModel.SelectedTypeDataSet = viewModel.MainTypeDataSets.First(o => o.Tdnr == (Tdnr)button.DataContext);
            }
            else if (viewModel.TerminalTypeDataSets != null)
            {
                viewModel.SelectedTypeDataSet = viewModel.TerminalTypeDataSets.First(o => o.Tdnr == (Tdnr)button.DataContext);
            }

        }
    }
}
