using PRIRONOR.Calralio.Balance.FileDownload;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    /// <summary>
    /// Provides information about the file types that are supported by DaVinci
    /// </summary>
    public class FileTypes : IFileTypes, IUniqueExtension
    {
        #region IFileTypes implementation

        /// <summary>
        /// Returns the file types supported by this application
        /// </summary>
        public System.Collections.Generic.IEnumerable<FileType> SupportedFileTypes
        {
            get
            {
                // The array has one element that is never assigned, so callers enumerate a single
                // null entry rather than an empty sequence.
                return new FileType[1];
            }
        }

        #endregion
    }
}
