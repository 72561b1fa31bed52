/*
 * An IUniqueExtension that lists the FileType values supported for download.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.FileDownload
{
    public interface IFileTypes : IUniqueExtension
    {
        IEnumerable<FileType> SupportedFileTypes { get; }
    }
}
