/*
 * Operations for backups: creating one from a type and remarks or from an existing entry,
 * importing, listing the device's backups, downloading one, and restoring to the device or to a
 * directory. All of them are asynchronous and cancellable except RestoreToDirectory.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    public interface IBackupManager : ISharedExtension
    {
        Task CreateBackup(BackupType type, string remarks, CancellationToken cancellationToken);
        Task CreateBackup(IBackup backup, CancellationToken cancellationToken);
        Task RestoreToDevice(string archive, CancellationToken cancellationToken);
        void RestoreToDirectory(string archive, string directory);
        Task ImportBackup(IBackup backup, CancellationToken cancellationToken);
        Task<IList<RestoreItem>> GetAllDsmBackups(CancellationToken cancellationToken);
        Task DownloadBackup(RestoreItem item, CancellationToken cancellationToken);
    }
}
