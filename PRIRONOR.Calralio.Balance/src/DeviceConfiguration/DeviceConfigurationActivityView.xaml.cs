/*
 * Opens a file picker for XML files when the browse button is clicked and passes the chosen path
 * to the view model's FileName. A cancelled dialog changes nothing.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using Microsoft.Win32;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DeviceConfiguration
{
    public partial class DeviceConfigurationActivityView : ActivityView
    {
        public DeviceConfigurationActivityView()
        {
            InitializeComponent();
        }

        private void ButtonBrowse_OnClick(object sender, RoutedEventArgs e)
        {
            // The dialog allows a single file and starts in a folder under the user's roaming
            // application-data directory.
            var fileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                Filter = "XML documents (.xml)|*.xml",
                InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Fabrikam Instruments\LARS III\Data\ProductConditionFiles")
            };
            var result = fileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, so only an explicit true counts as confirmation.
            if (result == true)
            {
                ((DeviceConfigurationActivityViewModel)DataContext).FileName = fileDialog.FileName;
            }
        }
    }
}
