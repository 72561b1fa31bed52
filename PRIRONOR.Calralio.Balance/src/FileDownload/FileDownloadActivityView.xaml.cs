/*
 * Code-behind of an activity view whose constructor only builds the layout declared in its XAML
 * markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.FileDownload
{
    public partial class FileDownloadActivityView : ActivityView
    {
        public FileDownloadActivityView()
        {
            InitializeComponent();
        }
    }
}
