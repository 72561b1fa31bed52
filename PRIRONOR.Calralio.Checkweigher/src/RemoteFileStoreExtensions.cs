/*
 * Wraps each download or upload in its own connect, transfer and disconnect session on a fresh
 * store client, and turns a transfer that returns false into a RemoteFileStoreException naming the
 * remote file. Downloaded bytes are held in memory until the session ends; uploads read straight
 * from the local file.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Checkweigher
{
    /// <summary>
    /// One session with the checkweigher's file store per transfer.
    /// </summary>
    internal static class RemoteFileStoreExtensions
    {
        public static async Task UseClientAsync(this IRemoteFileStore store, Func<IRemoteFileStoreClient, Task> transfer, CancellationToken cancellationToken)
        {
            using (var client = store.CreateClient())
            {
                // When ConnectAsync or the transfer throws, DisconnectAsync is skipped and the
                // client is only disposed.
                await client.ConnectAsync(cancellationToken);
                await transfer(client);
                await client.DisconnectAsync(cancellationToken);
            }
        }

        /// <summary>
        /// Writes the remote file to the local one; the local file is written only when the whole file came.
        /// </summary>
        public static async Task DownloadFileAsync(this IRemoteFileStore store, string remoteFile, string localFile, CancellationToken cancellationToken)
        {
            var stream = new MemoryStream();
            await store.UseClientAsync(async client =>
            {
                if (!await client.DownloadAsync(stream, remoteFile, cancellationToken))
                {
                    throw new RemoteFileStoreException(remoteFile);
                }
            }, cancellationToken);
            // This runs only after a successful transfer and disconnect, so a failed download
            // leaves any existing local file as it was.
            File.WriteAllBytes(localFile, stream.ToArray());
        }

        public static Task UploadFileAsync(this IRemoteFileStore store, string localFile, string remoteFile, CancellationToken cancellationToken)
        {
            return store.UseClientAsync(async client =>
            {
                // The file is closed before DisconnectAsync runs.
                using (var stream = File.OpenRead(localFile))
                {
                    if (!await client.UploadAsync(stream, remoteFile, cancellationToken))
                    {
                        throw new RemoteFileStoreException(remoteFile);
                    }
                }
            }, cancellationToken);
        }
    }
}
