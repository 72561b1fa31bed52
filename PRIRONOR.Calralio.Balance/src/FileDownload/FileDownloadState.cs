/*
 * Steps of a file download; SelectFile, value zero, is the starting default.
 */
namespace PRIRONOR.Calralio.Balance.FileDownload
{
    public enum FileDownloadState
    {
        SelectFile,

        Downloading,
        DownloadFailed,
        NoFileFound,
        DownloadCompleted
    }
}
