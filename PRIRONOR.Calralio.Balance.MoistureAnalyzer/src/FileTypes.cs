/*
 * Lists the file types the device can download: only the readable configuration and the weighing
 * log, produced lazily in that order.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.FileDownload;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer;

public class FileTypes : IFileTypes
{
    public IEnumerable<FileType> SupportedFileTypes
    {
        get
        {
            yield return FileType.ReadableConfiguration;
            yield return FileType.WeighingLog;
        }
    }
}
