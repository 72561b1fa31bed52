using System.IO;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Balance.FileDownload
{
    /// <summary>
    /// Fetches the data files of a balance (cell data, analog PCB data, device configuration,
    /// ...) from DSM. A file is named after the identifier it belongs to (cell id, PCB id or serial
    /// number) and lies in the folder of its type, e.g. "Data\CellData\1234567.xml".
    /// </summary>
    public class FileDownloader
    {
        private const string Extension = ".xml";
        private readonly IArmService _armService;

        public FileDownloader(IArmService armService)
        {
            _armService = armService;
        }

        public static string GetFileName(FileType fileType, string identifier) => identifier + Extension;

        public static string GetFilePath(FileType fileType, string identifier) => Path.Combine("Data", fileType.ToString(), GetFileName(fileType, identifier));

        /// <summary>
        /// Downloads the file of the identifier; false when DSM holds no such file.
        /// </summary>
        public Task<bool> DownloadAsync(FileType fileType, string identifier)
        {
            string path = GetFilePath(fileType, identifier);
            return _armService.DownloadSpecificFileAsync(ServiceTools.LarsIII, path, path);
        }

        /// <summary>
        /// The local path of the identifier's file that DSM has distributed; throws when there is
        /// none.
        /// </summary>
        public string GetDownloadedFile(FileType fileType, string identifier)
        {
            return _armService.GetDownloadedFile(GetFileName(fileType, identifier));
        }
    }
}
