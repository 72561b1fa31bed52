/*
 * Drives the view for loading a PCBA data file by turning the state of LoadPcbaDataActivity into
 * instruction text, a button label, input visibility and command availability. Each State change
 * on the activity runs _activity_PropertyChanged, which refreshes Instruction and ProceedLabel and
 * then calls ProceedFromProperty. That method shows the wrong-ID or wrong-file-type dialog and
 * advances the activity itself in every state except the two that wait for the user. The Proceed
 * command is enabled only in those two states. It is re-evaluated whenever Instruction is raised,
 * and each re-evaluation also recomputes CanSelectFile.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Interactivity.InteractionRequest;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.LoadData
{
    /// <summary>
    /// LoadPcbaDataActivityViewModel Class (Views for TR4-Calibration Activity).
    /// </summary>
    public class LoadPcbaDataActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Fields

        /// <summary>
        /// Used only to record exceptions thrown while raising the two confirmation dialogs.
        /// </summary>
        private readonly Logger logger = new Logger(); 
        private readonly LoadPcbaDataActivity _activity;

        private readonly IMediaManager _mediaManager;

        /// <summary>
        /// Backing field for ShowInputGui; it stays false until the first State change runs
        /// ProceedFromProperty.
        /// </summary>
        private bool _showInputGui;
        #endregion

        #region View Popups

        /// <summary>
        /// Raised from ProceedFromProperty when the activity reports a mismatched ID or file type;
        /// each carries a single OK dialog built in DoWrongIdConfirmation or
        /// DoWrongFileTypeConfirmation.
        /// </summary>
        public InteractionRequest<IConfirmation> OkWrongIdConfirmationRequest { get; }
        public InteractionRequest<IConfirmation> OkWrongFileTypeConfirmationRequest { get; }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the Proceed command.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Opens the same manual document whose availability HasOpenSop reports.
        /// </summary>
        public DelegateCommand OpenSopCommand { get; }
        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadPcbaDataActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The LoadPcbaDataActivity.</param>
        /// <param name="mediaManager">Resolved dependency in the View</param>
        /// <exception cref="ArgumentNullException">Is thrown if <paramref name="activity"/> is
        /// null.</exception>
        public LoadPcbaDataActivityViewModel(LoadPcbaDataActivity activity, IMediaManager mediaManager)
        {
            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }

            this._activity = activity;
            _mediaManager = mediaManager;
            // ObservesProperty makes Prism re-query CanProceed each time Instruction is raised,
            // and every State change raises Instruction, so the button follows the activity state
            // without explicit RaiseCanExecuteChanged calls.
            this.ProceedCommand = new DelegateCommand(this.Proceed, this.CanProceed).ObservesProperty(() => Instruction);
            OpenSopCommand = new DelegateCommand(OpenSop);

            // These names must match the strings used by the getters and setters below, which look
            // values up by name; a mismatch is not caught at compile time.
            RegisterProperty<string>(_activity, "FileName");
            RegisterProperty<string>(_activity, "ActPcbaId");
            RegisterProperty<string>(_activity, "XmlPcbaId");
            RegisterProperty<string>(_activity, "ContentType");

            OkWrongIdConfirmationRequest = new InteractionRequest<IConfirmation>();
            OkWrongFileTypeConfirmationRequest = new InteractionRequest<IConfirmation>();

            // Only State changes are acted on in the handler; other activity properties are
            // ignored there.
            _activity.PropertyChanged += this._activity_PropertyChanged;

            // Starts the view with an empty file name rather than null.
            FileName = "";
        }

        #endregion
        /// <summary>
        /// Both state-derived texts are refreshed before ProceedFromProperty runs, so the
        /// instruction is already current when a dialog appears or the activity is advanced.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ProceedLabel");
                ProceedFromProperty();
            }
        }

        #region Properties

        /// <summary>
        /// Gets the name of the service activity.
        /// </summary>
        public string Name
        {
            get { return _activity.Name; }
        }

        /// <summary>
        /// Gets the name of the file which will be downloaded
        /// </summary>
        public string FileName
        {
            get { return GetProperty<string>("FileName"); }
            set { SetProperty("FileName", value); }
        }

        /// <summary>
        /// Gets the actual pcbaId of the connected instruent
        /// </summary>
        public string ActPcbaId
        {
            get { return GetProperty<string>("ActPcbaId"); }
            set { SetProperty("ActPcbaId", value); }
        }

        /// <summary>
        /// Gets the pcbaId of the desired ContentType
        /// </summary>
        public string XmlPcbaId
        {
            get { return GetProperty<string>("XmlPcbaId"); }
            set { SetProperty("XmlPcbaId", value); }
        }

        /// <summary>
        /// Gets the pcbaId of the desired ContentType
        /// </summary>
        public string ContentType
        {
            get { return GetProperty<string>("ContentType"); }
            set { SetProperty("ContentType", value); }
        }
        public bool ShowInputGui
        {
            get
            {
                return _showInputGui;
            }
            set
            {
                _showInputGui = value;
                RaisePropertyChanged("ShowInputGui");
            }
        }
        #endregion


        /// <summary>
        /// Hides the input area while a mode switch is pending or running, shows dialogs for the
        /// two mismatch states, and calls _activity.Proceed() for every state other than
        /// AwaitingLoadFileConfirmation and ReadyToFinish, which are left for the user's Next or
        /// Finish click.
        /// </summary>
        private void ProceedFromProperty()
        {
            if (_activity.State == LoadPcbaDataState.AwaitingApprovedModeSwitch || _activity.State == LoadPcbaDataState.SwitchingMode)
            {
                ShowInputGui = false;
            }
            else
            {
                ShowInputGui = true;
            }
            // Example: in FileIsOpen the activity is advanced at once; if that leads to
            // AwaitingLoadFileConfirmation, nothing more happens here until the user presses Next.
            if (_activity.State != LoadPcbaDataState.AwaitingLoadFileConfirmation
                && _activity.State != LoadPcbaDataState.ReadyToFinish)
            {
                if (_activity.State == LoadPcbaDataState.AwaitingWrongIdConfirmation)
                {
                    DoWrongIdConfirmation();
                }

                if (_activity.State == LoadPcbaDataState.AwaitingWrongFileTypeConfirmation)
                {
                    // Clears the previous selection before the dialog so the view no longer shows
                    // the rejected file; the wrong-ID case keeps these values.
                    XmlPcbaId = "";
                    FileName = "";
                    ContentType = "";
                    DoWrongFileTypeConfirmation();
                }

                // Also runs for states with no dialog, such as AwaitingFileName, SwitchingMode or
                // NotPossibleToContinue.
                _activity.Proceed();
            }
        }

        #region Command methods

        /// <summary>
        /// Bound to ProceedCommand, which is enabled only in the two states that
        /// ProceedFromProperty does not advance by itself.
        /// </summary>
        private void Proceed()
        {
            _activity.Proceed();
        }

        private bool CanProceed()
        {
            // Besides answering the command, this updates CanSelectFile: selection is allowed in
            // every state except AwaitingFinishLoadFile, ReadyToFinish, SwitchingMode,
            // FileLoadedToDevice and Finished.
            CanSelectFile = _activity.State != LoadPcbaDataState.AwaitingFinishLoadFile &&
                _activity.State != LoadPcbaDataState.ReadyToFinish &&
                _activity.State != LoadPcbaDataState.SwitchingMode &&
                _activity.State != LoadPcbaDataState.FileLoadedToDevice &&
                _activity.State != LoadPcbaDataState.Finished;
            // Example: in AwaitingLoadFileConfirmation this returns true and CanSelectFile stays
            // true, so the user may pick another file or press Next; in ReadyToFinish this returns
            // true but CanSelectFile becomes false.
            return _activity.State == LoadPcbaDataState.AwaitingLoadFileConfirmation
                   || _activity.State == LoadPcbaDataState.ReadyToFinish;
        }

        #endregion

        #region Instructions

        /// <summary>
        /// The open-file and both mismatch states share the browse instruction, which sends the
        /// user back to file selection.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case LoadPcbaDataState.AwaitingFileName:
                    case LoadPcbaDataState.FileIsOpen:
                    case LoadPcbaDataState.AwaitingWrongIdConfirmation:
                    case LoadPcbaDataState.AwaitingWrongFileTypeConfirmation:
                        return new Instruction(Text.BrowseToFolderAndSelectTheFile);
                    case LoadPcbaDataState.AwaitingLoadFileConfirmation:
                        return new Instruction(Text.ClickNextToLoadTheFile);
                    // The file is reported as loaded both when ready to finish and when it has
                    // reached the device, with Information styling.
                    case LoadPcbaDataState.ReadyToFinish:
                    case LoadPcbaDataState.FileLoadedToDevice:
                        return new Instruction(Text.FileIsLoaded, Text.ClickFinishToCloseTheActivity, InstructionCharacter.Information);
                    case LoadPcbaDataState.AwaitingFinishLoadFile:
                        return new Instruction(Text.PleaseWait);
                    case LoadPcbaDataState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction, Text.PleaseWait);
                    case LoadPcbaDataState.Finished:
                        return new Instruction(Text.ReportExportedInstruction);
                    case LoadPcbaDataState.NotPossibleToContinue:
                        return new Instruction(Text.SwitchingToServiceModeNotPossible, Text.ClickFinishToCloseTheActivity);
                    case LoadPcbaDataState.AwaitingApprovedModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case LoadPcbaDataState.None:
                        return new Instruction(string.Empty);
                    // Any unlisted state throws, so a new LoadPcbaDataState value needs a case
                    // here and in ProceedLabel.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Returns Finish for ReadyToFinish, FileLoadedToDevice, NotPossibleToContinue and
        /// Finished, and Next for every other state, including None.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case LoadPcbaDataState.AwaitingFileName:
                    case LoadPcbaDataState.FileIsOpen:
                    case LoadPcbaDataState.AwaitingWrongIdConfirmation:
                    case LoadPcbaDataState.AwaitingWrongFileTypeConfirmation:
                    case LoadPcbaDataState.AwaitingLoadFileConfirmation:
                    case LoadPcbaDataState.AwaitingFinishLoadFile:
                    case LoadPcbaDataState.SwitchingMode:
                    case LoadPcbaDataState.AwaitingApprovedModeSwitch:
                    case LoadPcbaDataState.None:
                        return Calralio.Properties.Text.Next;
                    case LoadPcbaDataState.ReadyToFinish:
                        return Calralio.Properties.Text.Finish;
                    case LoadPcbaDataState.FileLoadedToDevice:
                    case LoadPcbaDataState.NotPossibleToContinue:
                    case LoadPcbaDataState.Finished:
                        return Calralio.Properties.Text.Finish;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Any exception from raising the dialog is logged and swallowed, so ProceedFromProperty
        /// still goes on to advance the activity.
        /// </summary>
        private void DoWrongIdConfirmation()
        {
            try
            {
                OkWrongIdConfirmationRequest.Raise(
                    new OkDialog
                    {
                        Title = Text.LoadAnalogData,
                        Content = Text.IdDoesNotMatchForDownloadData,
                    },
                    r =>
                    {
                        // The dialog result is not used; closing it requires nothing further here.
                        return;
                    });
            }
            catch (Exception exception)
            {
                logger.Error(exception);
            }
        }
        /// <summary>
        /// Follows the same pattern as DoWrongIdConfirmation with the file-type message; the caller
        /// has already cleared the selected file fields.
        /// </summary>
        private void DoWrongFileTypeConfirmation()
        {
            try
            {
                OkWrongFileTypeConfirmationRequest.Raise(
                    new OkDialog
                    {
                        Title = Text.LoadAnalogData,
                        Content = Text.TheSelectedFileDoesNotMatch,
                    },
                    r =>
                    {
                        return;
                    });
            }
            catch (Exception exception)
            {
                logger.Error(exception);
            }
        }



        #endregion
        #region CanSelect
        /// <summary>
        /// Written from CanProceed each time the command's availability is queried, not directly
        /// from the state handler.
        /// </summary>
        private bool _canSelectFile;
        public bool CanSelectFile
        {
            get
            {
                return _canSelectFile;
            }
            set
            {
                _canSelectFile = value;
                RaisePropertyChanged("CanSelectFile");
            }
        }
        #endregion

        #region SOP
        private void OpenSop()
        {
            _mediaManager.OpenDocument("MarcoPoloSvcManualDocumentNumber");
        }
        public bool HasOpenSop
        {
            get
            {
                // Queried on every read, so the view gets the current availability of the
                // document.
                return _mediaManager.IsDocumentAvailable("MarcoPoloSvcManualDocumentNumber");
            }
        }
        #endregion
    }
}
