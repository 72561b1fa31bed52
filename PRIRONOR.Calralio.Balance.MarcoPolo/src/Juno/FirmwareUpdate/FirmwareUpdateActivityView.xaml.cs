/*
 * Code-behind for the firmware update view. A checked radio button selects the firmware bound to
 * it, and a folder dialog sets the target folder; both write to the
 * FirmwareUpdateActivityViewModel that they cast from DataContext.
 */
using System.Linq;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.FirmwareUpdate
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
            var button = (RadioButton)sender;
            var viewModel = ((FirmwareUpdateActivityViewModel)DataContext);
            // First matches the button's own DataContext by reference, so the item must be one of
            // the listed firmwares or First throws.
            viewModel.SelectedFirmware = viewModel.Firmwares.First(o => o == button.DataContext);
        }

        private void BrowseTarget_OnClick(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FirmwareUpdateActivityViewModel)DataContext);
            var dialog = new CommonOpenFileDialog
            {
                IsFolderPicker = true,
                Multiselect = false
            };
            // The dialog opens at the current target folder when one is set; cancelling leaves the
            // target unchanged.
            if (!string.IsNullOrEmpty(viewModel.TargetPathName))
            {
                dialog.InitialDirectory = viewModel.TargetPathName;
            }
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                viewModel.TargetPathName = dialog.FileName;
            }
        }

    }
}
