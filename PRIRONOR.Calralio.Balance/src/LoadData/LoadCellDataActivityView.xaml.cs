using PRIRONOR.Calralio.Style.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using Microsoft.Win32;

namespace PRIRONOR.Calralio.Balance.LoadData
{
    /// <summary>
    /// Interaction logic for LoadCellDataActivityView.xaml
    /// </summary>
    public partial class LoadCellDataActivityView : ActivityView
    {
        /// <summary>
        /// Default folder for the dialog, under the current user's roaming application data.
        /// </summary>
        string _path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Example Instruments\LARS III\Data\CellData");

        public LoadCellDataActivityView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// When the Open file button is clicked at the LoadCellDataActivity Balance.window dialog wiht the path to the .brd file has to be opened.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Create OpenFileDialog 
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.Multiselect = false;
            dlg.DefaultExt = ".xml";
            dlg.InitialDirectory = _path;
            // The filter is labelled XML but also offers .txt files; OpenFile accepts both, with
            // the plain-text path used when the decrypted content is not XML.
            dlg.Filter = "XML documents (.xml)|*.xml;*.txt;";


            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            // Get the selected file name and display in a TextBox
            if (result == true)
            {
                // Open document 
                string filename = dlg.FileName;
                ((LoadCellDataActivityViewModel)DataContext).FileName = filename;
            }
        }
    }
}
