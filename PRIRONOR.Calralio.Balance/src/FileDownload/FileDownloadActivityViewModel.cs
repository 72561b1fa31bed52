/*
 * Presents a file download activity to a view. It mirrors the activity's state and selected file
 * type as bindable properties, and turns the state into an instruction, a button label and an edit
 * flag. Three identifier fields are stored by name. Only the one that matches the selected file
 * type has to be free of validation errors before Proceed is enabled. Proceed either starts a
 * download or finishes the activity, depending on the state. Changes to the activity's State, to
 * the selected file type or to the validation errors re-query the command, so the button's enabled
 * state stays current.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using PRIRONOR.Calralio.Logging;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.FileDownload
{
    public class FileDownloadActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly FileDownloadActivity _activity;
        private readonly IMediaManager _mediaManager;
        /// <summary>
        /// Static, so every instance shares it; here it only records exceptions caught in Proceed.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        public FileDownloadActivityViewModel(FileDownloadActivity activity, IMediaManager mediaManager)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            // The command calls CanProceed whenever RaiseCanExecuteChanged is raised, which is why
            // state, file type and error changes all raise it.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
            // Each identifier is registered under the same name its getter and setter pass to
            // GetProperty and SetProperty, so those names must stay in step.
            RegisterProperty<string>(_activity, nameof(CellId));
            RegisterProperty<string>(_activity, nameof(AnalogPcbId));
            RegisterProperty<string>(_activity, nameof(SerialNumber));
            // Lets State changes made by the activity itself, such as during or after a download,
            // refresh the bound properties.
            _activity.PropertyChanged += _activity_PropertyChanged;
            ErrorsChanged += FileDownloadActivityViewModel_ErrorsChanged;
        }

        /// <summary>
        /// CanProceed reads validation results, so any change in errors must re-evaluate the
        /// command.
        /// </summary>
        private void FileDownloadActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }
        
        /// <summary>
        /// Gets or sets the cell identifier
        /// </summary>
        public string CellId
        {
            get { return GetProperty<string>(nameof(CellId)); }
            set { SetProperty(nameof(CellId), value); }
        }

        /// <summary>
        /// Gets or sets the analog pcb identifier
        /// </summary>
        public string AnalogPcbId
        {
            get { return GetProperty<string>(nameof(AnalogPcbId)); }
            set { SetProperty(nameof(AnalogPcbId), value); }
        }

        /// <summary>
        /// Gets or sets a serial number
        /// </summary>
        public string SerialNumber
        {
            get { return GetProperty<string>(nameof(SerialNumber)); }
            set { SetProperty(nameof(SerialNumber), value); }
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matched by string literal, so renaming the activity's State property would silently
            // stop these refreshes.
            if (e.PropertyName == "State")
            {
                ProceedCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(CanEdit));
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
            }
        }

        /// <summary>
        /// Gets if the cell identifier box is shown based on the selected file type
        /// </summary>
        public bool ShowCellId
        {
            // Exactly one of the three Show flags is true for each of the three known file types;
            // any other type hides all three boxes.
            get { return SelectedFileType == FileType.CellDataFile; }
        }

        /// <summary>
        /// Gets if the pcb identifier box is shown based on the selected file type
        /// </summary>
        public bool ShowAnalogPcbId
        {
            get { return SelectedFileType == FileType.AnalogPcbDataFile; }
        }

        /// <summary>
        /// Gets if the serial number box is shown based on the selected file type
        /// </summary>
        public bool ShowSerialNumber
        {
            get { return SelectedFileType == FileType.DeviceConfigurationFile; }
        }

        public string Name
        {
            get { return _activity.Name; }
        }

        public FileType SelectedFileType
        {
            get { return _activity.SelectedFileType; }
            // Writes through to the activity and raises change on every set, even when the value
            // is unchanged, because the Show flags and CanProceed derive from it.
            set
            {
                _activity.SelectedFileType = value;
                ProceedCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(SelectedFileType));
                RaisePropertyChanged(nameof(ShowCellId));
                RaisePropertyChanged(nameof(ShowAnalogPcbId));
                RaisePropertyChanged(nameof(ShowSerialNumber));
            }
        }

        /// <summary>
        /// Gets the command that opens the service manual
        /// </summary>
        public DelegateCommand OpenServiceManualCommand { get; }

        public IEnumerable<FileType> SupportedFileTypes
        {
            get { return _activity.SupportedFileTypes; }
        }

        public DelegateCommand ProceedCommand { get; }

        public string ProceedLabel
        {
            // Only DownloadCompleted shows Finish, taken from the shared Calralio resources. Every
            // other state, including Downloading, shows Download from the Balance resources.
            get
            {
                switch (_activity.State)
                {
                    case FileDownloadState.DownloadCompleted:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Balance.Properties.Text.Download;
                }
            }
        }

        public Instruction Instruction
        {
            get
            {
                // Builds a new Instruction on each read.
                switch (_activity.State)
                {
                    case FileDownloadState.SelectFile:
                        return new Instruction(Properties.Text.SelectFileTypeInstruction);
                    case FileDownloadState.Downloading:
                        return new Instruction(Properties.Text.DownloadingDataInstruction);
                    case FileDownloadState.DownloadFailed:
                        return new Instruction(Properties.Text.DownloadFailedInstruction, InstructionCharacter.Warning);
                    case FileDownloadState.DownloadCompleted:
                        return new Instruction(Properties.Text.DownloadCompletedInstruction,
                            InstructionCharacter.CheckMark);
                    case FileDownloadState.NoFileFound:
                        return new Instruction(Properties.Text.NoFileFoundInstruction, InstructionCharacter.Warning);
                    // Any state without a case here throws, so a new FileDownloadState value needs
                    // a case added.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public bool CanEdit
        {
            // These are the same three states from which Proceed starts a download, so the fields
            // can be edited exactly when a new attempt is possible.
            get
            {
                return _activity.State == FileDownloadState.SelectFile ||
                       _activity.State == FileDownloadState.DownloadFailed ||
                       _activity.State == FileDownloadState.NoFileFound;
            }
        }

        /// <summary>
        /// Async void with nothing awaiting it, so exceptions from DownloadAsync or Finish are
        /// caught and logged here. In Downloading the switch does nothing.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case FileDownloadState.SelectFile:
                    case FileDownloadState.DownloadFailed:
                    case FileDownloadState.NoFileFound:
                        await _activity.DownloadAsync();
                        break;
                    case FileDownloadState.DownloadCompleted:
                        _activity.Finish();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private bool CanProceed()
        {
            // Example: in DownloadFailed with CellDataFile selected, the command is enabled only
            // when GetErrors("CellId") returns null. Errors on AnalogPcbId or SerialNumber are
            // ignored. In Downloading it returns false, which disables the button during a
            // download.
            switch (_activity.State)
            {
                case FileDownloadState.SelectFile:
                case FileDownloadState.DownloadFailed:
                case FileDownloadState.NoFileFound:
                    switch (SelectedFileType)
                    {
                        case FileType.CellDataFile:
                            return GetErrors(nameof(CellId)) == null;
                        case FileType.AnalogPcbDataFile:
                            return GetErrors(nameof(AnalogPcbId)) == null;
                        case FileType.DeviceConfigurationFile:
                            return GetErrors(nameof(SerialNumber)) == null;
                        default: return false;
                    }
                case FileDownloadState.DownloadCompleted:
                    return true;
                default:
                    return false;
            }
        }

        private void OpenServiceManual()
        {
            // Uses the same fixed document key that HasOpenServiceManual checks.
            _mediaManager.OpenDocument("MarcoPoloSvcManualDocumentNumber");
        }

        public bool HasOpenServiceManual
        {
            get { return _mediaManager.IsDocumentAvailable("MarcoPoloSvcManualDocumentNumber"); }
        }
    }
}
