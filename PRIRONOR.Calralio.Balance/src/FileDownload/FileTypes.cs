using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.FileDownload
{
    /// <summary>
    /// The data files a balance takes; a device family replaces this with its own list.
    /// </summary>
    public class FileTypes : IFileTypes
    {
        public IEnumerable<FileType> SupportedFileTypes => new[] { FileType.CellDataFile, FileType.AnalogPcbDataFile, FileType.DeviceConfigurationFile };
    }
}
