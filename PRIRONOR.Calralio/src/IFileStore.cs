namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Represents the file store component which allows retrieval of files from certain
    /// platform/device specific locations.
    /// </summary>
    public interface IFileStore
    {
        /// <summary>
        /// Reads the file with the specified name as text.
        /// </summary>
        string ReadAllText(FileStorePartition partition, string fileName);

        /// <summary>
        /// Gets the base file system path that the file store uses for the specified partition.
        /// </summary>
        string GetBasePath(FileStorePartition partition);
    }
}
