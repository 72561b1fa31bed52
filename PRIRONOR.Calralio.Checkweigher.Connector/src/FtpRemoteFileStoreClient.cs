/*
 * Implements the remote file store over FTP with FluentFTP. Every path a caller passes is joined
 * under a fixed base folder before it reaches the FtpClient, and the results are adapted to the
 * store's own types. ConnectAsync, DisconnectAsync and Dispose pass straight through to the
 * client.
 */
using FluentFTP;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Checkweigher
{
    class FtpRemoteFileStoreClient : IRemoteFileStoreClient
    {
        private readonly FtpClient _client;
        /// <summary>
        /// Server root for all paths; Path.Combine returns a caller path that is already rooted
        /// without this prefix.
        /// </summary>
        private const string _basePath = "/HMI";

        public FtpRemoteFileStoreClient(string host, string user, string password)
        {
            _client = new FtpClient(host)
            {
                Credentials = new NetworkCredential(user, password)
            };
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        public async Task ConnectAsync(CancellationToken cancellationToken)
        {
            await _client.ConnectAsync(cancellationToken);
        }

        public Task DisconnectAsync(CancellationToken cancellationToken)
        {
            return _client.DisconnectAsync(cancellationToken);
        }

        public async Task<IRemoteItem[]> GetListingAsync(string path, CancellationToken cancellationToken)
        {
            var listings = await _client.GetListingAsync(Path.Combine(_basePath, path), cancellationToken);
            // Wraps each listing entry so callers see only its full name and modified time.
            return listings.Select(item => new FtpRemoteItem()
            {
                Item = item
            }).Cast<IRemoteItem>().ToArray();
        }

        public Task<DateTime> GetModifiedTimeAsync(string path, CancellationToken cancellationToken)
        {
            return _client.GetModifiedTimeAsync(Path.Combine(_basePath, path), cancellationToken);
        }

        public Task DownloadDirectoryAsync(string localFolder, string remoteFolder, CancellationToken cancellationToken)
        {
            remoteFolder = Path.Combine(_basePath, remoteFolder);
            // Mirror mode makes the local folder match the remote one, and Append lets existing
            // local files be resumed; nothing is verified after transfer.
            return _client.DownloadDirectoryAsync(localFolder, remoteFolder, FtpFolderSyncMode.Mirror, FtpLocalExists.Append, FtpVerify.None, null, null, cancellationToken);
        }

        public Task UploadDirectoryAsync(string localFolder, string remoteFolder, CancellationToken cancellationToken)
        {
            remoteFolder = Path.Combine(_basePath, remoteFolder);
            // Update mode only adds or replaces remote files and deletes no extras; existing
            // remote files are overwritten.
            return _client.UploadDirectoryAsync(localFolder, remoteFolder, FtpFolderSyncMode.Update, FtpRemoteExists.Overwrite, FtpVerify.None, null, null, cancellationToken);
        }

        public Task DeleteDirectoryAsync(string remoteFolder, CancellationToken cancellationToken)
        {
            return _client.DeleteDirectoryAsync(Path.Combine(_basePath, remoteFolder), cancellationToken);
        }

        public Task<bool> DownloadAsync(Stream stream, string remoteFile, CancellationToken cancellationToken)
        {
            // Starts at offset 0 with no progress callback and returns FluentFTP's boolean as is.
            return _client.DownloadAsync(stream, Path.Combine(_basePath, remoteFile), 0, null, cancellationToken);
        }

        public async Task<bool> UploadAsync(Stream stream, string remoteFile, CancellationToken cancellationToken)
        {
            // Overwrites any existing file and does not create missing remote directories; only
            // FtpStatus.Success counts as true, so a skipped or failed upload yields false.
            var result = await _client.UploadAsync(stream, Path.Combine(_basePath, remoteFile), FtpRemoteExists.Overwrite, false, null, cancellationToken);
            return result == FtpStatus.Success;
        }
    }
}
