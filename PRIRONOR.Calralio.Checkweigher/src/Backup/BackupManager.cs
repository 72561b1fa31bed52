/*
 * Turns a folder into a DSM backup and back again. A folder on the checkweigher is first
 * downloaded through the remote file store into a temporary folder. That folder, or a folder on
 * this computer, is zipped into the temp directory, queued for upload and recorded as a service
 * event whose File holds the archive name behind a fixed prefix. Listing reads the service events
 * back through that prefix. Downloading asks DSM for the archive and polls for it locally.
 * Restoring unpacks an archive, or takes a folder as it is, and writes it to the checkweigher or
 * into a folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    /// <summary>
    /// Keeps backups of the checkweigher's files in DSM: each backup is a zip archive of a folder of the
    /// checkweigher's file store, uploaded to DSM's Backups folder with a service event of the device whose name is
    /// the backup's remarks. DSM downloads an archive into the program's DSM folder, Backups\.
    /// </summary>
    public class BackupManager : IBackupManager
    {
        /// <summary>
        /// The DSM folder that archives are queued to. It is also the subfolder of the program's
        /// DSM folder where downloads land, and the start of the DSM path requested for a download.
        /// </summary>
        private const string DsmFolder = "Backups";
        /// <summary>
        /// Written before the archive name in a service event's File. GetAllDsmBackups keeps only
        /// the events whose File starts with it, and strips it again to get the archive name.
        /// </summary>
        private const string DsmFilePrefix = @"Calralio\Backups\";
        private const int DownloadPollInterval = 500; // Milliseconds.
        /// <summary>
        /// Together with the poll interval this caps the wait in DownloadBackup at 120 × 500 ms =
        /// 60 seconds before a TimeoutException.
        /// </summary>
        private const int DownloadPolls = 120;

        private readonly ICore _core;
        private readonly IArmService _armService;
        private readonly IRemoteFileStore _remoteFileStore;

        public BackupManager(ICore core, IArmService armService)
        {
            _core = core;
            _armService = armService;
            _remoteFileStore = new RemoteFileStore(core);
        }

        /// <summary>
        /// The cast is evaluated on every use, so the core's connection must be a
        /// CheckweigherConnection at the time of the call, or it throws InvalidCastException.
        /// </summary>
        private CheckweigherConnection Connection => (CheckweigherConnection)_core.Connection;

        /// <summary>
        /// Lets the checkweigher write its as-found or as-left files and stores their folder.
        /// </summary>
        public async Task CreateBackup(BackupType type, string remarks, CancellationToken cancellationToken)
        {
            string folder;
            switch (type)
            {
                case BackupType.AsFound:
                    folder = await Connection.CreateAsFoundFilesAsync(cancellationToken);
                    break;
                case BackupType.AsLeft:
                    folder = await Connection.CreateAsLeftFilesAsync(cancellationToken);
                    break;
                // Any other type value throws before the checkweigher is asked to write anything.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            await StoreRemoteFolder(folder, remarks, cancellationToken);
        }

        /// <summary>
        /// Stores a backup folder of the checkweigher.
        /// </summary>
        public Task CreateBackup(IBackup backup, CancellationToken cancellationToken)
        {
            return StoreRemoteFolder(backup.Directory, backup.Remarks, cancellationToken);
        }

        /// <summary>
        /// Stores a backup folder of this computer.
        /// </summary>
        public Task ImportBackup(IBackup backup, CancellationToken cancellationToken)
        {
            return StoreLocalFolder(backup.Directory, backup.Remarks);
        }

        private async Task StoreRemoteFolder(string remoteFolder, string remarks, CancellationToken cancellationToken)
        {
            // ZipFile.CreateFromDirectory reads only a local folder, so the remote files are
            // copied into a fresh temporary folder first. The finally block deletes that folder
            // whether the download, the zipping or the queuing succeeded or threw.
            string folder = TemporaryFolder();
            try
            {
                await _remoteFileStore.UseClientAsync(client => client.DownloadDirectoryAsync(folder, remoteFolder, cancellationToken), cancellationToken);
                await StoreLocalFolder(folder, remarks);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private async Task StoreLocalFolder(string folder, string remarks)
        {
            var device = _core.Context.DsmDevice;
            // One timestamp serves both the archive name and the service event's TimeStamp, so the
            // two agree to the second.
            DateTime created = DateTime.Now;
            // The name is the serial number, the date and the time to the second. For example,
            // serial A7 at 14:05:09 gives A7_<yyyyMMdd>_140509.zip in the temp directory.
            string archive = Path.Combine(Path.GetTempPath(), $"{device.SerialNumber}_{created:yyyyMMdd_HHmmss}.zip");
            // CreateFromDirectory throws IOException when the target exists, so an archive left
            // with the same name from the same second is removed first. File.Delete does nothing
            // when there is no such file.
            File.Delete(archive);
            ZipFile.CreateFromDirectory(folder, archive);
            try
            {
                await _armService.AddFileToUploadQueueAsync(ServiceTools.Calralio, archive, DsmFolder);
                // This event is what makes the archive listable later: GetAllDsmBackups finds it
                // by the prefixed File and shows its EventName as the remarks and its TimeStamp as
                // the creation time.
                await _armService.AddServiceEventAsync(device.DsmCustomer.Id, device.SerialNumber, new ServiceEvent
                {
                    CustomerId = device.DsmCustomer.Id,
                    SerialNumber = device.SerialNumber,
                    TechnicianId = _core.Session.User.TechnicianId,
                    EventName = remarks,
                    TimeStamp = created,
                    Result = true,
                    File = DsmFilePrefix + Path.GetFileName(archive),
                    DocumentLocation = ""
                }, true);
            }
            finally
            {
                // The temporary archive is removed even if queuing or adding the event throws.
                File.Delete(archive);
            }
        }

        /// <summary>
        /// Unpacks the archive (or takes the folder as it is) into the checkweigher's file store, over the files
        /// there.
        /// </summary>
        public async Task RestoreToDevice(string archive, CancellationToken cancellationToken)
        {
            // A path that is a folder is uploaded as it stands into the root ("") of the
            // checkweigher's file store. Any other path is treated as a zip archive.
            if (Directory.Exists(archive))
            {
                await _remoteFileStore.UseClientAsync(client => client.UploadDirectoryAsync(archive, "", cancellationToken), cancellationToken);
                return;
            }

            string folder = TemporaryFolder();
            try
            {
                ZipFile.ExtractToDirectory(archive, folder);
                await _remoteFileStore.UseClientAsync(client => client.UploadDirectoryAsync(folder, "", cancellationToken), cancellationToken);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        public void RestoreToDirectory(string archive, string directory)
        {
            if (Directory.Exists(archive))
            {
                FileHelper.CopyDirectoryRecursively(archive, directory);
                return;
            }

            using (var zip = ZipFile.OpenRead(archive))
            {
                // Entries with an empty Name are folder entries, whose FullName ends in a slash,
                // and are skipped. Each file's own folders are created from its path instead: the
                // entry "cfg/a.xml" becomes directory\cfg\a.xml after directory\cfg is created.
                // Existing files are overwritten.
                foreach (var entry in zip.Entries.Where(entry => entry.Name != ""))
                {
                    string file = Path.Combine(directory, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    entry.ExtractToFile(file, true);
                }
            }
        }

        /// <summary>
        /// The device's service events that hold a backup, newest first.
        /// </summary>
        public async Task<IList<RestoreItem>> GetAllDsmBackups(CancellationToken cancellationToken)
        {
            var device = _core.Context.DsmDevice;
            var serviceEvents = await _armService.GetAllServiceEventsAsync(device.DsmCustomer.Id, device.SerialNumber);
            return serviceEvents.Where(serviceEvent => serviceEvent.File != null && serviceEvent.File.StartsWith(DsmFilePrefix))
                .OrderByDescending(serviceEvent => serviceEvent.TimeStamp)
                .Select(serviceEvent =>
                {
                    // Example: the File Calralio\Backups\A7_x.zip gives the name A7_x.zip, the
                    // DsmFile Backups\A7_x.zip and the LocalFile ...\LARS III\Backups\A7_x.zip.
                    // IsDownloaded is true when that local file already exists.
                    string name = serviceEvent.File.Substring(DsmFilePrefix.Length);
                    string localFile = Path.Combine(DsmFolders.Lars, DsmFolder, name);
                    return new RestoreItem
                    {
                        DsmFile = DsmFolder + @"\" + name,
                        LocalFile = localFile,
                        Remarks = serviceEvent.EventName,
                        Created = serviceEvent.TimeStamp,
                        IsDownloaded = File.Exists(localFile)
                    };
                }).ToList();
        }

        /// <summary>
        /// Asks DSM for the archive and waits until it is in the program's DSM folder.
        /// </summary>
        public async Task DownloadBackup(RestoreItem item, CancellationToken cancellationToken)
        {
            // IsDownloading stays true through the request and the wait. The finally block resets
            // it on success, timeout, cancellation or a missing file.
            item.IsDownloading = true;
            try
            {
                // The same relative path is passed as both arguments. A false answer is turned
                // into a FileNotFoundException for that path.
                if (!await _armService.DownloadSpecificFileAsync(ServiceTools.Calralio, item.DsmFile, item.DsmFile))
                {
                    throw new FileNotFoundException(null, item.DsmFile);
                }

                // The file is checked before each wait, so an archive that is already present
                // returns at once. After 120 waits of 500 ms without it, the 121st check throws
                // TimeoutException. Cancelling the token ends a wait with TaskCanceledException.
                for (int poll = 0; !File.Exists(item.LocalFile); poll++)
                {
                    if (poll == DownloadPolls)
                    {
                        throw new TimeoutException();
                    }

                    await Task.Delay(DownloadPollInterval, cancellationToken);
                }

                item.IsDownloaded = true;
            }
            finally
            {
                item.IsDownloading = false;
            }
        }

        private static string TemporaryFolder()
        {
            // A GUID in "N" format (32 hex digits, no hyphens) gives each call its own folder
            // under the temp directory, so concurrent backups or restores do not share files.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
