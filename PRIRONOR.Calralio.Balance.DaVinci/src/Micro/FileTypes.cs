using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.FileDownload;

namespace PRIRONOR.Calralio.Balance.DaVinci.Micro
{
    /// <summary>
    /// Valid file types for Micro.
    /// </summary>
    public class FileTypes : IFileTypes, IUniqueExtension
    {
        /// <inheritdoc />
        public IEnumerable<FileType> SupportedFileTypes => new[] { FileType.CellDataFile, FileType.DeviceConfigurationFile };
    }
}
