/*
 * One restorable backup, described by a local path or a device file, with download flags that
 * notify the UI. Its setters are internal, so only code in this assembly can change an item.
 */
using System;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    public class RestoreItem : ObservableObject
    {
        public string LocalFile { get; internal set; }
        public string DsmFile { get; internal set; }
        public string Remarks { get; internal set; }
        public DateTime Created { get; internal set; }
        public bool IsDownloaded
        {
            get => _isDownloaded;
            // Also raises IsNotDownloaded, which is derived from this value. Both events are
            // raised even when the value does not change.
            internal set
            {
                _isDownloaded = value;
                RaisePropertyChanged("IsDownloaded");
                RaisePropertyChanged("IsNotDownloaded");
            }
        }

        private bool _isDownloaded;
        public bool IsNotDownloaded => !IsDownloaded;

        public bool IsDownloading
        {
            get => _isDownloading;
            internal set
            {
                _isDownloading = value;
                RaisePropertyChanged("IsDownloading");
            }
        }
        private bool _isDownloading;
    }
}
