using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// A file store on the other side of a connection (the checkweigher's FTP store or a local demo folder).
    /// </summary>
    public interface IRemoteFileStore
    {
        IRemoteFileStoreClient CreateClient();
    }

    /// <summary>
    /// A session with a remote file store; paths are relative to the store's root.
    /// </summary>
    public interface IRemoteFileStoreClient : IDisposable
    {
        Task ConnectAsync(CancellationToken cancellationToken);

        Task DisconnectAsync(CancellationToken cancellationToken);

        Task<IRemoteItem[]> GetListingAsync(string path, CancellationToken cancellationToken);

        Task<DateTime> GetModifiedTimeAsync(string path, CancellationToken cancellationToken);

        Task DownloadDirectoryAsync(string localFolder, string remoteFolder, CancellationToken cancellationToken);

        Task UploadDirectoryAsync(string localFolder, string remoteFolder, CancellationToken cancellationToken);

        Task DeleteDirectoryAsync(string remoteFolder, CancellationToken cancellationToken);

        Task<bool> DownloadAsync(Stream stream, string remoteFile, CancellationToken cancellationToken);

        Task<bool> UploadAsync(Stream stream, string remoteFile, CancellationToken cancellationToken);
    }

    /// <summary>
    /// An entry of a remote listing.
    /// </summary>
    public interface IRemoteItem
    {
        string FullName { get; }

        DateTime Modified { get; }
    }
}
