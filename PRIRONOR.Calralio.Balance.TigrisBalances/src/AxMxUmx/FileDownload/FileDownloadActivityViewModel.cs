/*
 * View model for this family's file download activity; it narrows the activity type and forwards
 * both arguments.
 */
using PRIRONOR.Calralio.Balance.FileDownload;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.FileDownload
{
    public class FileDownloadActivityViewModel : PRIRONOR.Calralio.Balance.FileDownload.FileDownloadActivityViewModel
    {
        public FileDownloadActivityViewModel(FileDownloadActivity activity, IMediaManager mediaManager) :
            base(activity, mediaManager)
        {
        }
    }
}
