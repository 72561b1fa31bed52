/*
 * Lets the user restore either an internal backup chosen from three lists or an external folder.
 * The Proceed command drives the RestoreActivity. In Selecting or RestoringFailed it restores
 * straight to the device when the core is in Maintenance. Otherwise it raises
 * TargetDirectoryRequired so that the view asks for a folder and calls RestoreToDirectory. In
 * RestoringSucceeded it finishes the activity. Activity changes refresh the instruction, the
 * label, IsSelecting and the command's enablement. Proceed logs exceptions, and Download discards
 * them.
 */
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Windows;

namespace PRIRONOR.Calralio.Checkweigher.Backup
{
    public class RestoreActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// This setter raises no PropertyChanged, only a CanExecute refresh, because the value
        /// comes from the view's radio buttons.
        /// </summary>
        public RestoreItem SelectedRestoreItem
        {
            get => _selectedRestoreItem;
            set
            {
                _selectedRestoreItem = value;
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public RestoreItem ExternalRestoreItem
        {
            get => _externalRestoreItem;
            set
            {
                _externalRestoreItem = value;
                RaisePropertyChanged(nameof(ExternalRestoreItem));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// UseExternalSource and UseInternalSource are separate flags. Setting one does not clear
        /// the other, so CanProceed pairs each flag with its own item.
        /// </summary>
        public bool UseExternalSource
        {
            get => _useExternalSource;
            set
            {
                _useExternalSource = value;
                RaisePropertyChanged(nameof(UseExternalSource));
                RaisePropertyChanged(nameof(Instruction));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public bool UseInternalSource
        {
            get => _useInternalSource;
            set
            {
                _useInternalSource = value;
                RaisePropertyChanged(nameof(UseInternalSource));
                RaisePropertyChanged(nameof(Instruction));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public void ImportDirectory(string directory)
        {
            // Only LocalFile is set; DsmFile, Remarks and Created keep their default values.
            ExternalRestoreItem = new RestoreItem() {LocalFile = directory};
        }

        public bool IsSelecting => _activity.State == RestoreActivityState.Selecting;

        private readonly Logging.ILogger _logger = new Logging.Logger();

        public RestoreActivityViewModel(RestoreActivity activity, ICore core)
        {
            _activity = activity;
            _core = core;
            _activity.PropertyChanged += _activity_PropertyChanged;

            // Each list wraps one of the activity's collections, so items added there also appear
            // in the view.
            ThisVisit=new RestoreListViewModel(activity.ThisVisitItems);
            LastVisit=new RestoreListViewModel(activity.LastVisitItems);
            Earlier=new RestoreListViewModel(activity.EarlierVisitItems);

            DownloadCommand = new DelegateCommand<RestoreItem>(Download);
            ProceedCommand=new DelegateCommand(Proceed, CanProceed);
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ProceedLabel));
            RaisePropertyChanged(nameof(IsSelecting));
            ProceedCommand.RaiseCanExecuteChanged();
        }

        public string Name => _activity.Name;
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case RestoreActivityState.Selecting:
                        // Instruction looks only at UseInternalSource. When it is false, the
                        // external-source text is shown.
                        return UseInternalSource ? new Instruction(Checkweigher.Properties.CheckweigherText.SelectBackupToRestore): new Instruction(Checkweigher.Properties.CheckweigherText.SelectExternalBackupToRestore);
                    case RestoreActivityState.Restoring:
                        return new Instruction(Checkweigher.Properties.CheckweigherText.RestoringBackup);
                    case RestoreActivityState.RestoringFailed:
                        return new Instruction(Checkweigher.Properties.CheckweigherText.RestoringBackupFailed, InstructionCharacter.Error);
                    case RestoreActivityState.RestoringSucceeded:
                        return new Instruction(Checkweigher.Properties.CheckweigherText.BackupSuccessfullyRestored, InstructionCharacter.Confirm);
                    // Finished and any other state get an empty instruction.
                    default:
                        return new Instruction("");
                }
            }
        }

        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    // RestoringFailed keeps the Restore label, so a failed restore can be started
                    // again with the same selection.
                    case RestoreActivityState.Selecting:
                    case RestoreActivityState.RestoringFailed:
                        return Checkweigher.Properties.CheckweigherText.Restore;
                    default:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                }
            }
        }

        public DelegateCommand ProceedCommand { get; }

        private bool CanProceed()
        {
            // Examples: Selecting with UseInternalSource true and a selected item gives true.
            // Selecting with no selected item and UseExternalSource false gives false.
            // RestoringSucceeded is always true, while Restoring and Finished are always false.
            return (_activity.State==RestoreActivityState.Selecting||_activity.State==RestoreActivityState.RestoringFailed) && (SelectedRestoreItem != null && UseInternalSource || ExternalRestoreItem!=null && UseExternalSource) || _activity.State==RestoreActivityState.RestoringSucceeded;
        }

        /// <summary>
        /// async void with a catch-all, so failures never reach the command. Only the exception
        /// message is logged.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case RestoreActivityState.Selecting:
                    case RestoreActivityState.RestoringFailed:
                        // Only in Maintenance is the backup written to the device. In any other
                        // core state the backup goes to a folder the view asks for.
                        if (_core.CoreState == CoreState.Maintenance)
                        {
                            if (UseInternalSource)
                            {
                                await _activity.RestoreToDevice(SelectedRestoreItem);
                            }
                            else
                            {
                                await _activity.RestoreToDevice(ExternalRestoreItem);
                            }
                        }
                        else
                        {
                            // With no subscriber nothing happens. The folder comes back through
                            // RestoreToDirectory, not through the event args.
                            TargetDirectoryRequired?.Invoke(this, new TargetDirectoryEventArgs());
                        }
                        break;
                    case RestoreActivityState.RestoringSucceeded:
                        _activity.Finish();
                        break;
                    case RestoreActivityState.Restoring:
                    case RestoreActivityState.Finished:
                        //Do nothing
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
            }
        }

        public void RestoreToDirectory(string directory)
        {
            // Picks the item with the same rule as Proceed, so the item chosen there is the one
            // restored.
            if (UseInternalSource)
            {
                _activity.RestoreToDirectory(SelectedRestoreItem, directory);
            }
            else
            {
                _activity.RestoreToDirectory(ExternalRestoreItem, directory);
            }
        }

        public DelegateCommand<RestoreItem> DownloadCommand { get; }
        public event EventHandler<TargetDirectoryEventArgs> TargetDirectoryRequired;

        public RestoreListViewModel ThisVisit { get; }
        public RestoreListViewModel LastVisit { get; }
        public RestoreListViewModel Earlier { get; }
        private readonly RestoreActivity _activity;
        private readonly ICore _core;
        private RestoreItem _selectedRestoreItem;
        private RestoreItem _externalRestoreItem;
        private bool _useExternalSource = false;
        /// <summary>
        /// Every exception from the download, including TimeoutException, is discarded, so the
        /// caller is never told that it failed.
        /// </summary>
        private async void Download(RestoreItem historyItem)
        {
            try
            {
                await _activity.Download(historyItem);
            }
            catch (TimeoutException)
            {
                // ignored
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Internal source is the default, so the first instruction asks the user to choose an
        /// internal backup.
        /// </summary>
        private bool _useInternalSource = true;
    }

    /// <summary>
    /// Event data for TargetDirectoryRequired; Proceed leaves Directory unset.
    /// </summary>
    public class TargetDirectoryEventArgs : EventArgs
    {
        public string Directory { get; set; }
    }
}
