/*
 * Code-behind for a view whose combo box picks the view model's new battery change date. Each
 * DataContext change moves the PropertyChanged subscription to the new view model and selects
 * entry 0. Entries 0 and 1 write today plus five or four years and remember that date, while any
 * other entry leaves the date alone. When the view model's date stops matching the remembered one,
 * the combo box switches to entry 2.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Style.Controls;

    /// <summary>
    /// Interaction logic for NextBatteryChangeActivityView.xaml
    /// </summary>
    public partial class NextBatteryChangeActivityView : ActivityView
    {
        private NextBatteryChangeActivityViewModel _viewModel;
        /// <summary>
        /// Date last written by the combo box, compared on each view model change.
        /// </summary>
        private DateTime _lastPickerDate;

        public NextBatteryChangeActivityView()
        {
            this.InitializeComponent();
            this.DataContextChanged += this.NextBatteryChangeActivityView_DataContextChanged;
        }

        private void NextBatteryChangeActivityView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this._viewModel != null)
            {
                this._viewModel.PropertyChanged -= this.ViewModel_PropertyChanged;
            }

            // A DataContext of another type makes this cast throw.
            this._viewModel = (NextBatteryChangeActivityViewModel)this.DataContext;
            if (this._viewModel == null)
            {
                return;
            }

            this._viewModel.PropertyChanged += this.ViewModel_PropertyChanged;

            this.ComboBox.SelectedIndex = 0;
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this._viewModel.NewBatteryChangeDate != this._lastPickerDate)
            {
                this.ComboBox.SelectedIndex = 2;
            }
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (((ComboBox)sender).SelectedIndex)
            {
                case 0:
                    this._lastPickerDate = DateTime.Today.AddYears(5);
                    break;
                case 1:
                    this._lastPickerDate = DateTime.Today.AddYears(4);
                    break;
                default:
                    return;
            }

            this._viewModel.NewBatteryChangeDate = this._lastPickerDate;
        }
    }
}
