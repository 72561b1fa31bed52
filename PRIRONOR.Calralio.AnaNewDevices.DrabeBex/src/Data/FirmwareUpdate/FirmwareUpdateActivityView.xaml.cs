/*
 * Code-behind for the firmware update screen, plus two converters that map FirmwareUpdateState to
 * binding values. A checked radio button looks up the firmware that is the button's DataContext
 * and assigns it to the view model's SelectedFirmware.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.FirmwareUpdate
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateActivityView.xaml
    /// </summary>
    public partial class FirmwareUpdateActivityView : ActivityView
    {
        public FirmwareUpdateActivityView()
        {
            InitializeComponent();
            DataContext = this;

        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var btn = (RadioButton)sender;
            var vm = (FirmwareUpdateActivityViewModel)DataContext;
            // First matches by reference against the list items, so the button must be bound to an
            // object from Firmwares; otherwise First throws.
            vm.SelectedFirmware = vm.Firmwares.First<IFirmware>(o => o == btn.DataContext);
        }
    }

    public class IsGridEnabledConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var state = (FirmwareUpdateState)value;
                // The list grid is enabled only while choosing or after a choice. Once the
                // download starts, and in the done, error or none-found states, it is disabled.
                // The results are the strings "true" and "false", not bools.
                if (state == FirmwareUpdateState.WaitFirmwareSelectionState || state== FirmwareUpdateState.FirmWareSelectedState)
                {
                    return "true";
                }
                return "false";
            }
            return "false";
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // These converters bind one way only.
            throw new System.NotSupportedException();
        }
    }

    public class IsErrorGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var state = (FirmwareUpdateState)value;
                // Only DownloadErrorState shows the error grid; a null value or any other state
                // collapses it.
                if (state == FirmwareUpdateState.DownloadErrorState)
                {
                    return "Visible";
                }
                return "Collapsed";
            }
            return "Collapsed";
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
