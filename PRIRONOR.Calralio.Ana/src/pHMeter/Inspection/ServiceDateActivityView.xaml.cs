/*
 * Lets the user pick a next service date preset from a combo box and writes it to the view model
 * as the last day of the target month. Index 0 means no preset. It is selected at start-up, and
 * again whenever the view model's next service date differs from the value the picker last set.
 */
namespace PRIRONOR.Calralio.Ana.pHMeter.Inspection
{
   using PRIRONOR.Calralio.Balance.Inspection;
   using PRIRONOR.Calralio.Style.Controls;
   using System;
   using System.ComponentModel;
   using System.Windows;
   using System.Windows.Controls;

   public partial class ServiceDateActivityView : ActivityView
   {
      private ServiceDateActivityViewModel _viewModel;

      /// <summary>
      /// The date the picker last wrote, used to tell its own changes apart from edits made
      /// elsewhere.
      /// </summary>
      private DateTime _lastPickerSetNextServiceDate;

      public ServiceDateActivityView()
      {
         InitializeComponent();

         DataContextChanged += ServiceDateActivityView_DataContextChanged;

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
         // Reacts to every property name; when the date still equals the picker's own value, the
         // current selection is kept.
         if (_viewModel.NextServiceDate != _lastPickerSetNextServiceDate)
         {
            ComboBox.SelectedIndex = 0;
         }
      }

      private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         var cb = sender as ComboBox;
         if (cb == null)
         {
            return;
         }

         DateTime today;

         switch (cb.SelectedIndex)
         {
         case 1:
            today = DateTime.Today.AddYears(1);
            break;

         case 2:
            today = DateTime.Today.AddMonths(6);
            break;

         case 3:
            today = DateTime.Today.AddMonths(3);
            break;

         default:
            return;
         }

         // Snaps to the month's last day: six months ahead landing in February gives the 28th, or
         // the 29th in a leap year.
         int daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
         _lastPickerSetNextServiceDate = new DateTime(today.Year, today.Month, daysInMonth);

         _viewModel.NextServiceDate = _lastPickerSetNextServiceDate;
      }
   }
}
