/*
 * Code-behind for the software update view. A button click opens a single-file dialog that starts
 * in the user's Downloads folder and is filtered to .swu files. A confirmed choice is written into
 * the view model's FileName.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SwUpdate
{
    public partial class SwUpdateActivityView : ActivityView
    {
        private string _path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads";


        public SwUpdateActivityView()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                DefaultExt = ".swu",
                InitialDirectory = _path,
                Filter = "swu documents (.swu)|*.swu;"
            };

            bool? result = openFileDialog.ShowDialog();
            // ShowDialog gives false or null when the dialog is cancelled; only true assigns the
            // file name.
            if (result.HasValue && result.Value == true)
            {
                ((SwUpdateActivityViewModel)DataContext).FileName = openFileDialog.FileName;
            }
        }
    }
}
