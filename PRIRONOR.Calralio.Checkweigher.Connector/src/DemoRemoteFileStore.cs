namespace PRIRONOR.Calralio.Checkweigher
{
    /// <summary>
    /// Remote file store for demo purposes.
    /// </summary>
    /// <seealso cref="PRIRONOR.Calralio.IRemoteFileStore" />
    /// <seealso cref="PRIRONOR.Calralio.IUniqueExtension" />
    public class DemoRemoteFileStore : IRemoteFileStore, IUniqueExtension
    {
        private readonly string _path;

        /// <summary>
        /// Create an instance of the <see cref="DemoRemoteFileStore"/>.
        /// </summary>
        /// <param name="path">The path that will be used as a file store.</param>
        public DemoRemoteFileStore(string path)
        {
            _path = path;
        }

        /// <inheritdoc />
        public IRemoteFileStoreClient CreateClient()
        {
            return new DemoRemoteFileStoreClient(_path);
        }
    }
}
