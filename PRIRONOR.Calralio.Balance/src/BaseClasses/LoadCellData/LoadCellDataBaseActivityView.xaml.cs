/*
 * Code-behind for a view that lets the user pick one XML or text file through an open-file dialog
 * and passes the chosen path to the view model's FileName property.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.IO;
using Microsoft.Win32;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData
{
    public partial class LoadCellDataBaseActivityView : ActivityView
    {
        public LoadCellDataBaseActivityView()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// The dialog opens in a folder under the current user's roaming application-data
        /// directory. The path is built once for each view instance.
        /// </summary>
        private readonly string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Toledo\LARS III\Data\CellData");

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".xml",
                InitialDirectory = _path,
                Filter = "XML documents (.xml)|*.xml;*.txt;"
            };

            var result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true means a file was
            // chosen, so cancelling leaves FileName as it was. DataContext must be a
            // LoadCellDataBaseActivityViewModel, or the cast throws.
            if (result == true)
            {
                ((LoadCellDataBaseActivityViewModel)DataContext).FileName = dlg.FileName;
            }
        }
    }
}
