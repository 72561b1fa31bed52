/*
 * Code-behind for the load-cell data view. A button opens a single-file dialog that starts in a
 * fixed subfolder of the user's roaming application-data folder and lists both .xml and .txt
 * files. A confirmed choice is handed to the view model's FileName.
 */
using System;
using System.IO;
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;
using Microsoft.Win32;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadCellData
{
    public partial class LoadCellDataActivityView : ActivityView
    {
        private string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\LARS III\Data\CellData");

        public LoadCellDataActivityView()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                InitialDirectory = _path,
                Filter = "XML documents (.xml)|*.xml;*.txt;"
            };

            // ShowDialog returns a nullable bool; comparing with true treats cancel and null the
            // same way.
            if (openFileDialog.ShowDialog() == true)
            {
                // DataContext must be a LoadCellDataActivityViewModel, otherwise the cast throws
                // InvalidCastException.
                LoadCellDataActivityViewModel vM = (LoadCellDataActivityViewModel)DataContext;
                vM.FileName = openFileDialog.FileName;
            }
        }
    }
}
