/*
 * Exposes DeviceConfigurationActivity to the view. It forwards FileName and turns the activity's
 * State into an instruction text, a proceed label, and the availability of the proceed button and
 * of file selection. Proceeding runs the next step for the current state. It listens to the
 * activity's PropertyChanged and re-raises its derived properties on every change, so the
 * activity's State setter drives all UI refresh. When State becomes ReadyToDownloadWithWarning, it
 * raises a confirmation request about a serial-number mismatch.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DeviceConfiguration
{
    public class DeviceConfigurationActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly DeviceConfigurationActivity _activity;
        private readonly IMediaManager _mediaManager;
        private readonly IEventNotifier _eventNotifier;

        public DeviceConfigurationActivityViewModel(DeviceConfigurationActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            _eventNotifier = eventNotifier;

            // Registers the activity's FileName under this view model's property of the same name,
            // which GetProperty and SetProperty below use.
            RegisterProperty<string>(_activity, nameof(_activity.FileName));

            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
            SerialNumberMismatchNotificationRequest = new InteractionRequest<INotification>();

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void OpenServiceManual()
        {
            _mediaManager.OpenDocument("MarcoPoloSvcManualDocumentNumber");
        }

        public bool HasOpenServiceManual => _mediaManager.IsDocumentAvailable("MarcoPoloSvcManualDocumentNumber");

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change of the activity, not only State, re-raises these derived
            // properties and re-evaluates CanProceed.
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(CanSelectFile));
            RaisePropertyChanged(nameof(ProceedLabel));
            ProceedCommand.RaiseCanExecuteChanged();

            // The activity raises State on every assignment, so this notice appears each time a
            // load ends with a mismatched serial number, also when the same file is loaded again.
            if (e.PropertyName == nameof(_activity.State) && _activity.State == State.ReadyToDownloadWithWarning)
            {
                var notification = new Confirmation(Confirmation.ConfirmationMode.Tick)
                {
                    Title = Properties.Text.DeviceConfigurationTitle,
                    Content = Properties.Text.IdDoesNotMatchForDownloadData,
                    AcceptLabel = Calralio.Properties.Text.Ok
                };
                SerialNumberMismatchNotificationRequest.Raise(notification);                
            }
        }

        public string Name => _activity.Name;

        public string FileName
        {
            get => GetProperty<string>(nameof(FileName));
            set => SetProperty(nameof(FileName), value);
        }

        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand OpenServiceManualCommand { get; }
        public InteractionRequest<INotification> SerialNumberMismatchNotificationRequest { get; }

        /// <summary>
        /// File selection stays open before and after loading and after a failed download. It is
        /// closed while switching mode, while downloading and after a finished download.
        /// </summary>
        public bool CanSelectFile => _activity.State == State.AwaitingFileName || _activity.State == State.ReadyToDownload || _activity.State == State.ReadyToDownloadWithWarning || _activity.State == State.DownloadFailed;

        public Instruction Instruction
        {
            get
            {
                // Any State not listed throws ArgumentOutOfRangeException when the view reads
                // Instruction, so a new State value needs a case here.
                switch (_activity.State)
                {
                    case State.AwaitingFileName:
                        return new Instruction(Properties.Text.BrowseToFolderAndSelectTheFile);
                    case State.ReadyToDownload:
                    case State.ReadyToDownloadWithWarning:
                        return new Instruction(Properties.Text.ClickNextToLoadTheFile);
                    case State.Downloading:
                        return new Instruction(Properties.Text.DownloadingDataInstruction);
                    case State.DownloadFinished:
                        return new Instruction(Properties.Text.FileIsLoaded, Properties.Text.ClickFinishToCloseTheActivity, InstructionCharacter.Ready);
                    case State.DownloadFinishedWithErrors:
                        // The error count is inserted into the text; for example, 2 rejected
                        // commands give FileIsLoadedWithErrors formatted with 2.
                        return new Instruction(string.Format(Properties.Text.FileIsLoadedWithErrors, _activity.Errors), Properties.Text.ClickFinishToCloseTheActivity, InstructionCharacter.Warning);
                    case State.DownloadFailed:
                        return new Instruction(Properties.Text.DataDownloadFailedIntruction, InstructionCharacter.Stop);
                    case State.SwitchingMode:
                        return new Instruction(Properties.Text.SwitchingToServiceModeInstruction);
                    case State.AwaitingModeSwitch:
                        return new Instruction(Properties.Text.AwaitingModeSwitchInstruction);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public string ProceedLabel
        {
            get
            {
                var state = _activity.State;
                switch (state)
                {
                    case State.DownloadFinished:
                    case State.DownloadFinishedWithErrors:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }

        /// <summary>
        /// async void because it is a command handler. The catches keep exceptions from leaving it,
        /// since an exception escaping an async void method is raised on the synchronization
        /// context and can end the application.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case State.ReadyToDownload:
                    case State.ReadyToDownloadWithWarning:
                    case State.DownloadFailed:
                        await _activity.LoadConfigurationToBalanceAsync();
                        break;
                    case State.DownloadFinished:
                    case State.DownloadFinishedWithErrors:
                        _activity.Finish();
                        break;
                    /* Other cases to are ignored as operation cannot proceed. */
                    default:
                        break;
                }
            }
            catch (ConnectorException)
            {
                // By the time this is published, the activity has already put itself back into
                // ReadyToDownload.
                _eventNotifier.Publish<ConnectionRequiredEvent>(new ConnectionRequiredEvent());
            }
            catch (Exception)
            {
                /* Exception should appear as a command execution failure but not cause crashing. */
            }
        }

        /// <summary>
        /// Must match the cases Proceed handles. The button stays disabled in AwaitingFileName,
        /// SwitchingMode, AwaitingModeSwitch and Downloading.
        /// </summary>
        private bool CanProceed()
        {
            switch (_activity.State)
            {
                case State.ReadyToDownload:
                case State.ReadyToDownloadWithWarning:
                case State.DownloadFinished:
                case State.DownloadFinishedWithErrors:
                case State.DownloadFailed:
                    return true;
                default:
                    return false;
            }
        }
    }
}
