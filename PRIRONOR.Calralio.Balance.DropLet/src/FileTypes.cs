/*
 * Declares a single supported file type for this balance: the default FileType value.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.FileDownload;

namespace PRIRONOR.Calralio.Balance.DropLet
{
    public class FileTypes : IFileTypes, IUniqueExtension
    {
        public IEnumerable<FileType> SupportedFileTypes => new[] {default(FileType)};
    }
}
