/*
 * Code-behind of the service date view that links a combo box of preset intervals to the view
 * model's NextServiceDate. Selecting index 1, 2 or 3 sets the next date to the month end one year,
 * six months or three months ahead; index 0 writes nothing. When the view model raises any
 * property change while its next date differs from the last preset written, the combo resets to
 * index 0, so it no longer shows a preset that was overwritten.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <summary>
    /// Interaction logic for ServiceDateActivityView.xaml
    /// </summary>
    public partial class ServiceDateActivityView : ActivityView
    {
        private ServiceDateActivityViewModel _viewModel;
        /// <summary>
        /// Remembers the date the picker last wrote, so the view can tell its own writes from edits
        /// made elsewhere.
        /// </summary>
        private DateTime _lastPickerSetNextServiceDate;
        public ServiceDateActivityView()
        {
            InitializeComponent();
            DataContextChanged += ServiceDateActivityView_DataContextChanged;
            // Index 0 takes the default branch and returns, so no view model is needed yet.
            ComboBox.SelectedIndex = 0;
        }

        private void ServiceDateActivityView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _viewModel = DataContext as ServiceDateActivityViewModel;
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Example: the picker writes the six-month date and the view model echoes a change
            // with that same date, so the combo keeps its selection. If the user then types
            // another date, the dates differ and the combo drops back to index 0.
            if (_viewModel.NextServiceDate != _lastPickerSetNextServiceDate)
            {
                ComboBox.SelectedIndex = 0;
            }
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The default branch covers index 0 and -1 (no selection) and leaves the view model
            // untouched.
            switch (((ComboBox)sender).SelectedIndex)
            {
                default:
                    return;
                case 1:
                    DateTime today = DateTime.Today.AddYears(1);
                    _lastPickerSetNextServiceDate = new DateTime(today.Year, today.Month, DateTime.DaysInMonth(today.Year, today.Month));
                    break;
                case 2:
                    // AddMonths keeps the day where possible, and the result is then moved to the
                    // last day of that month.
                    DateTime sixMonthsFromToday = DateTime.Today.AddMonths(6);
                    _lastPickerSetNextServiceDate = new DateTime(sixMonthsFromToday.Year, sixMonthsFromToday.Month, DateTime.DaysInMonth(sixMonthsFromToday.Year, sixMonthsFromToday.Month));
                    break;
                case 3:
                    DateTime threeMonthsFromToday = DateTime.Today.AddMonths(3);
                    _lastPickerSetNextServiceDate = new DateTime(threeMonthsFromToday.Year, threeMonthsFromToday.Month, DateTime.DaysInMonth(threeMonthsFromToday.Year, threeMonthsFromToday.Month));
                    break;
            }
            // Runs the NextServiceDate setter, so a date not after LastServiceDate throws
            // ServiceDateException from here.
            _viewModel.NextServiceDate = _lastPickerSetNextServiceDate;
        }
    }
}
