using System;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate
{
    /// <summary>
    /// Interaction logic for CreateCertificateBaseActivityView.xaml
    /// </summary>
    public partial class CreateCertificateBaseActivityView : ActivityView
    {
        #region Attributes

        private CreateCertificateBaseActivityViewModel _viewModel;
        

        #endregion

        #region Constructor

        public CreateCertificateBaseActivityView()
        {
            InitializeComponent();

            // Subscribes when the data context is set, because the view model is not known when
            // the view is built.
            DataContextChanged += CreateMcCertificateActivityView_DataContextChanged;
            // Index 0 is the manual entry mode; every other index sets a fixed interval.
            ComboBox.SelectedIndex = 0;
        }

        #endregion

        #region Event handler

        private void CreateMcCertificateActivityView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _viewModel = DataContext as CreateCertificateBaseActivityViewModel;
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private DateTime _lastPickerSetNextServiceDate;

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A date that cannot be parsed leaves MinValue, which the check below treats as "no
            // date" and so leaves the selection alone.
            DateTime.TryParse(_viewModel.NextServiceDate, out DateTime currentNextServiceDate);
            // If the property was changed without the ComboBox initiating a pro-set date then set the ComboBox to manual editing view.
            if (currentNextServiceDate != _lastPickerSetNextServiceDate && currentNextServiceDate != DateTime.MinValue)
            {
                ComboBox.SelectedIndex = 0;
            }
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime nextServiceDate;
            switch (((ComboBox)sender).SelectedIndex)
            {
                // Force the relevant date and silently fail into non fixed mode on any error.
                case 1:
                    // For example, picking index 1 on 2024-03-10 gives 2025-03-10, which is then
                    // moved to 2025-03-31 below.
                    nextServiceDate = DateTime.Today.AddYears(1);
                    break;
                case 2:
                    nextServiceDate = DateTime.Today.AddMonths(6);
                    break;
                case 3:
                    nextServiceDate = DateTime.Today.AddMonths(3);
                    break;
                default:
                    return;
            }
            // Save what date the control set to check the current date selection for manual edit on the event handler.
            var numberOfDaysInMonth = DateTime.DaysInMonth(nextServiceDate.Year, nextServiceDate.Month);
            // Stored before the view model is set, because setting it raises PropertyChanged, and
            // the handler then compares against this value.
            _lastPickerSetNextServiceDate = new DateTime(nextServiceDate.Year, nextServiceDate.Month, numberOfDaysInMonth);
            // The string override will ensure that we only set nextServiceDate with the padded day format.
            _viewModel.NextServiceDate = _lastPickerSetNextServiceDate.ToString("yyyy-MM-dd");
        }
        #endregion
    }
}
