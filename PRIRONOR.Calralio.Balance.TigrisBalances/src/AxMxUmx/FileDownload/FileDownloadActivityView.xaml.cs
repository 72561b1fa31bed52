/*
 * Code-behind for the file download view, which builds its XAML-defined content by calling
 * InitializeComponent in the constructor.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.FileDownload
{
    public partial class FileDownloadActivityView : ActivityView
    {
        public FileDownloadActivityView()
        {
            InitializeComponent();
        }
    }
}
