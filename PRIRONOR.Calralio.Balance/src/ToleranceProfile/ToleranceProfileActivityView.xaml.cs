/*
 * Code-behind handlers turn radio-button checks and delete-button clicks into selections on the
 * view model held in DataContext. Each handler reads a ulong id from its sender and sets a
 * view-model property to the first item with that id, leaving the property unchanged when the list
 * is null or has no match.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    /// <summary>
    /// Interaktionslogik für ToleranceProfileActivityView.xaml
    /// </summary>
    public partial class ToleranceProfileActivityView : ActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToleranceProfileActivityView"/> class.
        /// </summary>
        public ToleranceProfileActivityView()
        {
            InitializeComponent();
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var rb = (RadioButton)sender;
            var vm = (ToleranceProfileActivityViewModel)DataContext;
            // The id is the radio button's own DataContext, unboxed as ulong, so any other value
            // type there throws InvalidCastException.
            if (vm.ToleranceProfilesExtended != null && (vm.ToleranceProfilesExtended.Any(o => o.Id == (ulong)rb.DataContext)))
            {
                vm.ActToleranceProfileExtended = vm.ToleranceProfilesExtended.First(o => o.Id == (ulong)rb.DataContext);
            }
        }

        private void ButtonDeleteToleranceProfile_OnClick(object sender, RoutedEventArgs e)
        {
            var rb = (Button)sender;

            var vm = (ToleranceProfileActivityViewModel)DataContext;
            // Here the id comes from CommandParameter and only marks the profile to delete.
            if (vm.ToleranceProfilesExtended != null && (vm.ToleranceProfilesExtended.Any(o => o.Id == (ulong)rb.CommandParameter)))
            {
                vm.ToleranceProfileToDelete = vm.ToleranceProfilesExtended.First(o => o.Id == (ulong)rb.CommandParameter);
            }
        }

        private void CalibrationToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var rb = (RadioButton)sender;
            var vm = (ToleranceProfileActivityViewModel)DataContext;
            // Calibration buttons carry their id in Content rather than DataContext.
            if (vm.Calibrations != null && (vm.Calibrations.Any(o => o.Id == (ulong)rb.Content)))
            {
                vm.ActCalibration = vm.Calibrations.First(o => o.Id == (ulong)rb.Content);
            }
        }
    }
}
