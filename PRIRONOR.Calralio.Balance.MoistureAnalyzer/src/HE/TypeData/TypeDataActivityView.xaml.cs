/*
 * Code-behind for the type data view. When a radio button is checked, it clears
 * IsTypeDataSetFromList on the view model and selects the type data set whose TDNR matches the one
 * bound to that button.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.TypeData
{
    public partial class TypeDataActivityView : ActivityView
    {
        #region Constructors

        public TypeDataActivityView()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Expects the sender to be a RadioButton whose DataContext is a Tdnr, with a
        /// TypeDataActivityViewModel as the view's DataContext. When no set matches, the selection
        /// stays unchanged.
        /// </summary>
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var toggleButton = (RadioButton)sender;
            var typeDataActivityViewModel = (TypeDataActivityViewModel)DataContext;
            typeDataActivityViewModel.IsTypeDataSetFromList = false;
            if (typeDataActivityViewModel.MainTypeDataSets != null && typeDataActivityViewModel.MainTypeDataSets.Any(o => o.Tdnr == (Tdnr)toggleButton.DataContext))
                typeDataActivityViewModel.SelectedTypeDataSet = typeDataActivityViewModel.MainTypeDataSets.First(o => o.Tdnr == (Tdnr)toggleButton.DataContext);
        }

        #endregion Methods
    }
}
