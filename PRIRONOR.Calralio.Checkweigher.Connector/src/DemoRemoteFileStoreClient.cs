/*
 * Serves the remote file store operations from a local folder: each remote path is joined onto the
 * root given to the constructor and handled with ordinary file and directory calls. All work runs
 * synchronously and the returned tasks are already complete. Cancellation tokens are ignored, and
 * connect, disconnect and dispose do nothing. Directory download and upload both use the same
 * recursive copy, with source and target swapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Checkweigher
{
    public class DemoRemoteFileStoreClient : IRemoteFileStoreClient
    {
        private readonly string _path;
        public DemoRemoteFileStoreClient(string path)
        {
            _path = path;
        }

        public void Dispose()
        {

        }

        public Task ConnectAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

        public Task DisconnectAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Lists subdirectories before files, each with its full local path and last write time.
        /// </summary>
        public Task<IRemoteItem[]> GetListingAsync(string path, CancellationToken cancellationToken)
        {
            List<IRemoteItem> itemList = new List<IRemoteItem>();
            foreach (string item in Directory.GetDirectories(Path.Combine(_path, path)))
                itemList.Add(new DemoRemoteItem() { FullName = item, Modified = File.GetLastWriteTime(item) });
            foreach (string item in Directory.GetFiles(Path.Combine(_path, path)))
                itemList.Add(new DemoRemoteItem() { FullName = item, Modified = File.GetLastWriteTime(item) });
            return Task.FromResult(itemList.ToArray());
        }

        public Task<DateTime> GetModifiedTimeAsync(string path, CancellationToken cancellationToken)
        {
            return Task.FromResult(File.GetLastWriteTime(Path.Combine(_path, path)));
        }

        /// <summary>
        /// Copies the remote folder under the root into localFolder.
        /// </summary>
        public Task DownloadDirectoryAsync(string localFolder, string remoteFolder, CancellationToken cancellationToken)
        {
            CopyDirectoryRecursively(localFolder, Path.Combine(_path, remoteFolder));
            return Task.FromResult(0);
        }

        /// <summary>
        /// Copies localFolder into the remote folder under the root, overwriting files of the same
        /// name.
        /// </summary>
        public Task UploadDirectoryAsync(string localFolder, string remoteFolder, CancellationToken cancellationToken)
        {
            CopyDirectoryRecursively(Path.Combine(_path, remoteFolder), localFolder);
            return Task.FromResult(0);
        }

        /// <summary>
        /// The first argument is the target, created if missing, and the second is the source.
        /// Files are copied with overwrite, then each subfolder is copied by recursing with its
        /// last path segment appended to both paths. Files in the target that the source lacks are
        /// kept.
        /// </summary>
        private static void CopyDirectoryRecursively(string localFolder, string remoteFolder)
        {
            Directory.CreateDirectory(localFolder);

            foreach (string file in Directory.GetFiles(remoteFolder))
            {
                string dest = Path.Combine(localFolder, Path.GetFileName(file));
                File.Copy(file, dest, true);
            }

            foreach (string folder in Directory.GetDirectories(remoteFolder))
            {
                // Last path segment of the subfolder; for example C:\demo\a\b gives b.
                string name = folder.Split(Path.DirectorySeparatorChar).Last();

                CopyDirectoryRecursively(Path.Combine(localFolder, name), Path.Combine(remoteFolder, name));
            }
        }

        /// <summary>
        /// A missing folder is not an error; an existing one is deleted with everything in it.
        /// </summary>
        public Task DeleteDirectoryAsync(string remoteFolder, CancellationToken cancellationToken)
        {
            var name = Path.Combine(_path, remoteFolder);
            if (Directory.Exists(name))
            {
                Directory.Delete(name, true);
            }
            return Task.FromResult(0);
        }

        /// <summary>
        /// Copies the whole file into the caller's stream and returns true; a missing file throws
        /// from the FileStream constructor.
        /// </summary>
        public Task<bool> DownloadAsync(Stream stream, string remoteFile, CancellationToken cancellationToken)
        {
            using (var fileStream = new FileStream(Path.Combine(_path, remoteFile), FileMode.Open))
            {
                fileStream.CopyTo(stream);
                return Task.FromResult(true);
            }
        }

        /// <summary>
        /// Creates or truncates the file, then copies the caller's stream from its current
        /// position.
        /// </summary>
        public Task<bool> UploadAsync(Stream stream, string remoteFile, CancellationToken cancellationToken)
        {
            using (var fileStream = new FileStream(Path.Combine(_path, remoteFile), FileMode.Create))
            {
                stream.CopyTo(fileStream);
                return Task.FromResult(true);
            }
        }
    }
}
