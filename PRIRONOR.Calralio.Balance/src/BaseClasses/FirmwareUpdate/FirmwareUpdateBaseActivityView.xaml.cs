/*
 * Code-behind for the firmware update view.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.FirmwareUpdate
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateBaseActivityView.xaml
    /// </summary>
    public partial class FirmwareUpdateBaseActivityView: ActivityView
    {
        public FirmwareUpdateBaseActivityView()
        {
            InitializeComponent();
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var button = (RadioButton)sender;
            var context = (FirmwareUpdateBaseActivityViewModel) DataContext;
            // A checked radio button sets the selection to the list entry that is the same object
            // as the button's DataContext. First throws if no entry matches.
            context.SelectedFirmware = context.Firmwares.First(o => o == button.DataContext);
        }
    }
}
