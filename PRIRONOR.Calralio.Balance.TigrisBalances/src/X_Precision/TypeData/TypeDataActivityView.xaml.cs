using System.Linq;
using System.Windows.Controls;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using System.Windows;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.TypeData
{
    /// <summary>
    /// Interaction logic for TypeDataActivityView.xaml
    /// </summary>
    public partial class TypeDataActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDataActivityView"/> class.
        /// </summary>
        public TypeDataActivityView()
        {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// Event which thrown by Toggle button.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            // The template binds each radio button's DataContext to a Tdnr, so the cast relies on
            // that binding.
            var button = (RadioButton)sender;
            var viewModel = (TypeDataActivityViewModel)DataContext;
            // A pick from these buttons marks the choice as not coming from the list, even when no
            // matching set is found below.
            viewModel.IsTypeDataSetFromList = false;

            if(viewModel.MainTypeDataSets != null)
            { 
                // With no matching set, SelectedTypeDataSet keeps its previous value.
                if (viewModel.MainTypeDataSets.Any(o => o.Tdnr == (Tdnr)button.DataContext))
                {
                    viewModel.SelectedTypeDataSet = viewModel.MainTypeDataSets.First(o => o.Tdnr == (Tdnr)button.DataContext);
                }
            }
        }

        #endregion
    }
}
