/*
 * Each read returns a new one-element array holding FileType's default value.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.FileDownload;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class FileTypes : IFileTypes, IUniqueExtension
    {
        public IEnumerable<FileType> SupportedFileTypes => new FileType[1];
    }
}
