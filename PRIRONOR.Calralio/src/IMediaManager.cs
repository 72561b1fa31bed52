namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Represents a service that manages available media files.
    /// </summary>
    public interface IMediaManager
    {
        /// <summary>
        /// Determines whether a document is available.
        /// </summary>
        bool IsDocumentAvailable(string documentKey);

        /// <summary>
        /// Opens a document.
        /// </summary>
        void OpenDocument(string name);

        /// <summary>
        /// Opens a document.
        /// </summary>
        void OpenDocument(string name, string path);

        /// <summary>
        /// Determines if a link to a document is available.
        /// </summary>
        bool IsLinkAvailable(string documentKey);
    }
}
