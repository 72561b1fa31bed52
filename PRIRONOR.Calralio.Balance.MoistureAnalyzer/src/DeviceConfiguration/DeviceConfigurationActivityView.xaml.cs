/*
 * Code-behind that lets the user pick an XML configuration file and passes the chosen path to the
 * view model's FileName property.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DeviceConfiguration
{
    public partial class DeviceConfigurationActivityView : ActivityView
    {
        public DeviceConfigurationActivityView()
        {
            InitializeComponent();
        }

        private void ButtonBrowse_OnClick(object sender, RoutedEventArgs e)
        {
            // The dialog allows a single file, shows only .xml files, and opens in a fixed
            // subfolder of the current user's roaming application data folder.
            var fileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                Filter = "XML documents (.xml)|*.xml",
                InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Example Instruments\LARS III\Data\ProductConditionFiles")
            };

            var userResult = fileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, so cancelling or closing the dialog (false or
            // null) leaves FileName unchanged. The cast assumes DataContext is a
            // DeviceConfigurationActivityViewModel.
            if (userResult == true)
            {
                ((DeviceConfigurationActivityViewModel)DataContext).FileName = fileDialog.FileName;
            }
        }
    }
}
