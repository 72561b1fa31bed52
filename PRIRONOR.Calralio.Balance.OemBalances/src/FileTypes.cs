/*
 * Declares log and audit files as the downloadable file types; a new array is built on every read.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.FileDownload;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
    public class FileTypes : IFileTypes, IUniqueExtension
    {
        public IEnumerable<FileType> SupportedFileTypes => new[]
        {
            FileType.Log,
            FileType.Audit
        };
    }
}
