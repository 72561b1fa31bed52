/*
 * Code-behind for the report view. A combo box offers preset next service dates, and picking one
 * writes the last day of the target month into the view model. The view remembers the date it last
 * set. When the view model's date changes to something else, such as a typed date, the combo box
 * moves back to its first entry.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class CreateReportActivityView : PRIRONOR.Calralio.Style.Controls.ActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateReportActivityView"/> class.
        /// </summary>
        public CreateReportActivityView()
        {
            this.InitializeComponent();
            this.DataContextChanged += this.CreateReportActivityView_DataContextChanged;
            // Index 0 falls through to the default branch of the selection handler, which returns
            // before touching _viewModel. This is therefore harmless while no DataContext has been
            // set.
            this.ComboBox.SelectedIndex = 0;
        }

        private void CreateReportActivityView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this._viewModel = this.DataContext as CreateReportActivityViewModel;
            if (this._viewModel != null)
            {
                this._viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change triggers this check. An unparseable date leaves lastPicked at
            // MinValue, which the test below ignores.
            DateTime.TryParse(_viewModel.NextServiceDate, out DateTime lastPicked);
            if (lastPicked != _lastPickerSetNextServiceDate && lastPicked != DateTime.MinValue)
            {
                ComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The date last written by a preset selection, used to tell preset values apart from other
        /// changes.
        /// </summary>
        private DateTime _lastPickerSetNextServiceDate;
        private CreateReportActivityViewModel _viewModel;

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            var selectedDate = new DateTime();
            switch (comboBox.SelectedIndex)
            {
                // Index 1 is one year ahead, 2 is six months and 3 is three months. Any other
                // index, including 0, leaves the date unchanged.
                case 1:
                    selectedDate = DateTime.Today.AddYears(1);
                    break;
                case 2:
                    selectedDate = DateTime.Today.AddMonths(6);
                    break;
                case 3:
                    selectedDate = DateTime.Today.AddMonths(3);
                    break;
                default:
                    return;
            }

            // Rounds the preset to the end of its month: a six-month pick landing on the 10th of a
            // 30-day month becomes the 30th.
            var selectedDateDaysInMonth = DateTime.DaysInMonth(selectedDate.Year, selectedDate.Month);
            _lastPickerSetNextServiceDate = new DateTime(selectedDate.Year, selectedDate.Month, selectedDateDaysInMonth);
            _viewModel.NextServiceDate = _lastPickerSetNextServiceDate.ToString("yyyy-MM-dd");
        }
    }
}
