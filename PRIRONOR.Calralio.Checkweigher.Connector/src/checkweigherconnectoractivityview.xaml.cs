/*
 * Code-behind for the connector view: its browse button opens a folder picker and, on OK, writes
 * the chosen folder into the view model's LocalFilePath.
 */
using System.Windows;

using Microsoft.WindowsAPICodePack.Dialogs;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Checkweigher
{
    /// <summary>
    /// Interaction logic for CheckweigherConnectorActivityView.xaml
    /// </summary>
    public partial class CheckweigherConnectorActivityView : ActivityView
    {
        public CheckweigherConnectorActivityView()
        {
            this.InitializeComponent();
        }

        private void ButtonBrowse_OnClick(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog l_CommonOpenFileDialog = new CommonOpenFileDialog();
            l_CommonOpenFileDialog.IsFolderPicker = true;
            // Cancelling leaves the path unchanged; the cast expects DataContext to be the
            // activity view model and throws otherwise.
            if (l_CommonOpenFileDialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                ((CheckweigherConnectorActivityViewModel)DataContext).LocalFilePath = l_CommonOpenFileDialog.FileName;
            }
        }
    }
}
