/*
 * Code-behind for the load-cell-data view: a button opens a file dialog and writes the chosen path
 * into the view model's FileName.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData
{
    public partial class LoadCellDataBaseTigrisActivityView : ActivityView
    {
        /// <summary>
        /// Default start folder for the dialog, placed under the user's roaming application-data
        /// folder.
        /// </summary>
        private string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Synerex Alnolor\\LARS III\\Data\\CellData");

        public LoadCellDataBaseTigrisActivityView()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // One file at a time; the filter offers both .xml and .txt files under an XML label.
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                InitialDirectory = _path,
                Filter = "XML documents (.xml)|*.xml;*.txt;"
            };
            // ShowDialog returns a nullable bool, and only true (file chosen) changes FileName.
            if (openFileDialog.ShowDialog() == true)
            {
                // The cast throws unless DataContext is a LoadCellDataBaseTigrisActivityViewModel.
                var viewModel = (LoadCellDataBaseTigrisActivityViewModel) DataContext;
                viewModel.FileName = openFileDialog.FileName;
            }
        }
    }
}
