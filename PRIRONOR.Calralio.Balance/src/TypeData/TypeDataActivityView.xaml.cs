/*
 * Code-behind for a type-data view whose radio buttons each carry a Tdnr as their DataContext.
 * Checking a button marks the selection as not coming from the list and selects the data set with
 * that Tdnr in the view model.
 */
using System.Linq;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TypeData
{
    public partial class TypeDataActivityView : ActivityView
    {
        public TypeDataActivityView()
        {
            InitializeComponent();
        }
        
        private void ToggleButton_OnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            var btn = (System.Windows.Controls.RadioButton)sender;
            TypeDataActivityViewModel vm = (TypeDataActivityViewModel)this.DataContext;
            vm.IsTypeDataSetFromList = false;

            // Main data sets are searched first; the terminal sets are used only when no main set
            // has that Tdnr.
            if (vm.MainTypeDataSets != null && vm.MainTypeDataSets.Any(o => o.Tdnr == (Tdnr)btn.DataContext))
            {
                vm.SelectedTypeDataSet = vm.MainTypeDataSets.First(o => o.Tdnr == (Tdnr)btn.DataContext);
            }
            else if (vm.TerminalTypeDataSets != null)
            {
                vm.SelectedTypeDataSet = vm.TerminalTypeDataSets.First(o => o.Tdnr == (Tdnr)btn.DataContext);
            }
        }
    }
}
