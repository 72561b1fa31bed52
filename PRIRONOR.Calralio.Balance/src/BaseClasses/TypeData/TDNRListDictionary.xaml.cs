/*
 * Code-behind for a XAML view that keeps references to its search box and two list boxes as they
 * load, then reacts to user input on them. The Loaded handlers have to run before the other
 * handlers, because the checked, combo-box and selection handlers read the captured fields.
 * Checking a radio button looks up the type data set with the same Tdnr in the view model's
 * TypeDataSetList and selects it. Changing the combo box clears the search text and the balance
 * model selection. Clicking a text block asks its view model to sort the balance model list.
 */
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    /// <summary>
    ///     Interaction logic for TDNRListDictionary.xaml
    /// </summary>
    public partial class TDNRListDictionary
    {
        TextBox _textBoxSearch;
        ListBox _listBoxBalanceModels;
        ListBox _listBoxTDNRList;

        public TDNRListDictionary()
        {
            InitializeComponent();
        }

        void TextBoxSearch_Loaded(object sender, RoutedEventArgs e)
        {
            _textBoxSearch = e.Source as TextBox;
        }

        // ListBox for the TDNR List(FXOut) list on the Balance Icon Selection Screen.
        public void ListBox_BalanceModels_Loaded(object sender, RoutedEventArgs e)
        {
            _listBoxBalanceModels = (e.Source as ListBox);
        }

        // ListBox for the TDNR List(FXIn) list on the Balance Icon Selection Screen.
        public void ListBox_TDNRList_Loaded(object sender, RoutedEventArgs e)
        {
            _listBoxTDNRList = (e.Source as ListBox);
        }

        private void TDNRListToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            RadioButton tdnrRadioBtn = (RadioButton)sender;
            TypeDataSet tds = (TypeDataSet)tdnrRadioBtn.DataContext;
            // The view model comes from the TDNR list box's DataContext, not from the sender, so
            // this handler depends on ListBox_TDNRList_Loaded having run.
            TypeDataBaseActivityViewModel viewModel = (TypeDataBaseActivityViewModel)_listBoxTDNRList.DataContext;
            // IsTypeDataSetFromList is reset to false first, so it stays false when the list is
            // null or holds no set whose Tdnr matches. If the button has no data context,
            // tds?.Tdnr is null and only sets with a null Tdnr match.
            viewModel.IsTypeDataSetFromList = false;
            if (viewModel.TypeDataSetList != null && viewModel.TypeDataSetList.Any(o => o.Tdnr == tds?.Tdnr))
            {
                viewModel.IsTypeDataSetFromList = true;
                viewModel.SelectedTypeDataSet = viewModel.TypeDataSetList.First(o => o.Tdnr == tds?.Tdnr);
            }
        }

        public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _textBoxSearch.Text = string.Empty;
            _listBoxBalanceModels.UnselectAll();
        }

        void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Scrolls to the newly selected item only when keyboard focus is not inside the list,
            // such as when the selection is set from code, so the list does not jump while the
            // user navigates it by keyboard.
            if ((sender as ListBox)?.IsKeyboardFocusWithin == false && e.AddedItems.Count > 0
                && e.AddedItems[0] != null)
            {
                ((ListBox) sender).ScrollIntoView(e.AddedItems[0]);
            }
        }

        public void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            TypeDataBaseActivityViewModel viewModel = (TypeDataBaseActivityViewModel)(sender as TextBlock)?.DataContext;
            viewModel?.OnSortBalanceModelList();
        }
    }
}
