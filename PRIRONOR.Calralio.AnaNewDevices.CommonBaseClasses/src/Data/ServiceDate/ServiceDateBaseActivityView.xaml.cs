/*
 * Code-behind that links the frequency combo box to the view model's next service date. Choosing a
 * frequency sets the date to the last day of the matching month. Any later change that leaves a
 * different date moves the combo box back to its first entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate
{
	public partial class ServiceDateBaseActivityView
	{
		private ServiceDateBaseActivityViewModel _viewModel;
		/// <summary>
		/// The date this view last pushed, used to tell its own updates apart from edits made
		/// elsewhere.
		/// </summary>
		private DateTime _lastPickerSetNextServiceDate;

		public ServiceDateBaseActivityView()
		{
			InitializeComponent();
			DataContextChanged += ServiceDateBaseActivityView_DataContextChanged;

			ComboBox.SelectedIndex = 0;
		}

		private void ServiceDateBaseActivityView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			_viewModel = DataContext as ServiceDateBaseActivityViewModel;
			if (_viewModel != null)
			{
				// The handler is attached to each new view model that becomes the DataContext.
				_viewModel.PropertyChanged += ViewModel_PropertyChanged;
			}
		}

		private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// This runs for every property change. A date that differs from the picker's own last
			// value means it was edited directly, so the preset selection is cleared.
			if (_viewModel.NextServiceDate != _lastPickerSetNextServiceDate)
			{
				ComboBox.SelectedIndex = 0;
			}
		}

		private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var comboBox = (ComboBox)sender;
			var nextServiceDate = _viewModel.NextServiceDate;

			// DoNotLoad keeps the current date. Any other unlisted item returns early, so the view
			// model is left as it was.
			var frequency = (ServiceDateFrequency)comboBox.SelectedItem;
			switch (frequency)
			{
				case ServiceDateFrequency.InOneYear:
					nextServiceDate = DateTime.Today.AddYears(1);
					break;
				case ServiceDateFrequency.InSixMonths:
					nextServiceDate = DateTime.Today.AddMonths(6);
					break;
				case ServiceDateFrequency.InThreeMonths:
					nextServiceDate = DateTime.Today.AddMonths(3);
					break;
				case ServiceDateFrequency.DoNotLoad:
					break;
				default:
					return;
			}

			// The chosen date is snapped to the last day of its month. For example, today plus
			// three months in a 31-day month becomes day 31.
			int daysInMonth = DateTime.DaysInMonth(nextServiceDate.Year, nextServiceDate.Month);
			// The date is stored before it is assigned, so the PropertyChanged raised by the
			// assignment matches it and does not reset the combo box.
			_lastPickerSetNextServiceDate = new DateTime(nextServiceDate.Year, nextServiceDate.Month, daysInMonth);
			_viewModel.NextServiceDate = _lastPickerSetNextServiceDate;

			_viewModel.SelectedFrequency = (ServiceDateFrequency)comboBox.SelectedItem;
		}
	}
}
