/*
 * Code-behind for the type data view that turns a checked radio button into the selected type data
 * set, reading the button's DataContext as a TDNR.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.TypeData
{
    /// <summary>
    ///     Interaction logic for TypeDataActivityView.xaml
    /// </summary>
    public partial class TypeDataActivityView: ActivityView
    {
        public TypeDataActivityView()
        {
            InitializeComponent();
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var button = (RadioButton)sender;

            var viewModel = (TypeDataActivityViewModel)DataContext;
            // Clears the from-list flag before a set is chosen here.
            viewModel.IsTypeDataSetFromList = false;
            // Main sets win over terminal sets that share the same TDNR.
            if (viewModel.MainTypeDataSets != null && viewModel.MainTypeDataSets.Any(o => o.Tdnr == (Tdnr)button.DataContext))
            {
                viewModel.SelectedTypeDataSet = viewModel.MainTypeDataSets.First(o => o.Tdnr == (Tdnr)button.DataContext);
            }
            else
            {
                if (viewModel.TerminalTypeDataSets != null)
                {
                    // Expects the TDNR among the terminal sets; First throws
                    // InvalidOperationException if none matches.
                    viewModel.SelectedTypeDataSet = viewModel.TerminalTypeDataSets.First(o => o.Tdnr == (Tdnr)button.DataContext);
                }
            }
        }
    }
}
