// Stand-in for the Windows API Code Pack's CommonFileDialogResult (Microsoft.WindowsAPICodePack.Dialogs).
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// How the user closed a common file dialog.
    /// </summary>
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }
}
