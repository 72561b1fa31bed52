/*
 * Reports factory reset and internal weight test as the only supported file types, building a new
 * array on each read.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.FileDownload;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class FileTypes : IFileTypes
    {
        public IEnumerable<FileType> SupportedFileTypes
            => new[] { FileType.FactoryReset, FileType.InternalWeightTest };
    }
}
