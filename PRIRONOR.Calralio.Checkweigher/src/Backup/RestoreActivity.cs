/*
 * Loads the device's DSM backups at initialization and sorts them into three collections by
 * creation time, keeping the newest-first order the manager returns. The view then downloads an
 * item and restores its local file either to the checkweigher or into a folder. State reports the
 * progress of a restore, and Finish ends the activity.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    /// <summary>
    /// Restores a backup of the checkweigher: lists the device's backups in DSM by age (the last seven days, up to
    /// a year, older), downloads the chosen one and restores it to the checkweigher or into a folder.
    /// </summary>
    public class RestoreActivity : BaseActivity
    {
        /// <summary>
        /// Used only by RestoreToDirectory, which reports failures through State instead of
        /// throwing them.
        /// </summary>
        private readonly Logging.ILogger _logger = new Logging.Logger();
        private readonly IBackupManager _backupManager;
        private RestoreActivityState _state;

        public RestoreActivity(IBackupManager backupManager)
        {
            _backupManager = backupManager;
        }

        public override string Name => Properties.CheckweigherText.Restore;

        public RestoreActivityState State
        {
            get => _state;
            private set
            {
                // The change is raised only when the state really changes, so setting the same
                // state twice notifies once.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public ObservableCollection<RestoreItem> ThisVisitItems { get; } = new ObservableCollection<RestoreItem>();

        public ObservableCollection<RestoreItem> LastVisitItems { get; } = new ObservableCollection<RestoreItem>();

        public ObservableCollection<RestoreItem> EarlierVisitItems { get; } = new ObservableCollection<RestoreItem>();

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Capturing now once keeps the age limits the same for every item in the loop.
            DateTime now = DateTime.Now;
            foreach (var item in await _backupManager.GetAllDsmBackups(cancellationToken))
            {
                // The limits are strict. An item exactly seven days old goes to LastVisitItems, as
                // does one created ten days ago. An item 400 days old goes to EarlierVisitItems.
                if (item.Created > now.AddDays(-7))
                {
                    ThisVisitItems.Add(item);
                }
                else if (item.Created > now.AddYears(-1))
                {
                    LastVisitItems.Add(item);
                }
                else
                {
                    EarlierVisitItems.Add(item);
                }
            }
        }

        public Task Download(RestoreItem item)
        {
            // The manager updates the item's IsDownloading and IsDownloaded flags while it waits
            // for the file.
            return _backupManager.DownloadBackup(item, CancellationTokenSource.Token);
        }

        public async Task RestoreToDevice(RestoreItem item)
        {
            State = RestoreActivityState.Restoring;
            try
            {
                await _backupManager.RestoreToDevice(item.LocalFile, CancellationTokenSource.Token);
                State = RestoreActivityState.RestoringSucceeded;
            }
            catch (Exception)
            {
                // The failure state is set for the view, and the exception is then passed on to
                // the caller, unlike in RestoreToDirectory.
                State = RestoreActivityState.RestoringFailed;
                throw;
            }
        }

        /// <summary>
        /// Called from the view's folder dialog: a failure shows as RestoringFailed and is not passed on.
        /// </summary>
        public void RestoreToDirectory(RestoreItem item, string directory)
        {
            State = RestoreActivityState.Restoring;
            try
            {
                _backupManager.RestoreToDirectory(item.LocalFile, directory);
                State = RestoreActivityState.RestoringSucceeded;
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
                State = RestoreActivityState.RestoringFailed;
            }
        }

        public void Finish()
        {
            // State changes to Finished before RaiseCompleted is called, so its change
            // notification comes first.
            State = RestoreActivityState.Finished;
            RaiseCompleted();
        }
    }
}
