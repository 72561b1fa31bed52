// Stand-in for the Windows API Code Pack's CommonOpenFileDialog (Microsoft.WindowsAPICodePack.Dialogs), with the
// members this project calls. It hands the choice on to the framework's own Windows Forms dialogs.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// Lets the user pick a folder (IsFolderPicker) or a file; FileName holds the choice.
    /// </summary>
    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public bool Multiselect { get; set; }

        public string InitialDirectory { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog { SelectedPath = InitialDirectory ?? string.Empty })
                {
                    return Close(dialog.ShowDialog(), dialog.SelectedPath);
                }
            }

            using (var dialog = new OpenFileDialog { InitialDirectory = InitialDirectory ?? string.Empty, Multiselect = Multiselect })
            {
                return Close(dialog.ShowDialog(), dialog.FileName);
            }
        }

        private CommonFileDialogResult Close(DialogResult result, string choice)
        {
            if (result != DialogResult.OK)
            {
                return CommonFileDialogResult.Cancel;
            }

            FileName = choice;
            return CommonFileDialogResult.Ok;
        }
    }
}
