/*
 * View model for loading a configuration file onto the balance. It maps the
 * DeviceConfigurationActivity's State to what the view shows: whether a file may be chosen, the
 * instruction text, the label of the proceed button and whether that button is enabled. On each
 * activity property change it refreshes these values. When State becomes
 * ReadyToDownloadWithWarning, it raises an OK-only confirmation about a serial number mismatch.
 * The proceed command either starts the download or finishes the activity, depending on State. A
 * connector failure during that call is turned into a ConnectionRequiredEvent.
 */
using System;
using System.ComponentModel;
using System.Windows;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Encryption;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DeviceConfiguration
{
    public class DeviceConfigurationActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly DeviceConfigurationActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        public DeviceConfigurationActivityViewModel(DeviceConfigurationActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;
            // Registering FileName with the activity lets the FileName property below use the base
            // class's GetProperty and SetProperty.
            RegisterProperty<string>(_activity, nameof(_activity.FileName));
            // CanProceed is checked again only when RaiseCanExecuteChanged is called, which the
            // activity's PropertyChanged handler does.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            SerialNumberMismatchNotificationRequest = new InteractionRequest<INotification>();
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Every derived property is refreshed whatever the property name is, because each one
        /// depends on State.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(CanSelectFile));
            RaisePropertyChanged(nameof(ProceedLabel));
            ProceedCommand.RaiseCanExecuteChanged();

            if (e.PropertyName == nameof(_activity.State))
            {
                // The mismatch notice is raised each time a State change event arrives with this
                // value. It only informs the user; closing it does not change State.
                if (_activity.State == State.ReadyToDownloadWithWarning)
                {
                    // Confirm device device mismatch
                    var confirmation = new Confirmation(Confirmation.ConfirmationMode.OK)
                    {
                        Title = Text.DeviceConfigurationTitle,
                        Content = Text.IdDoesNotMatchForDownloadData,
                        AcceptLabel = Calralio.Properties.Text.Ok
                    };
                    SerialNumberMismatchNotificationRequest.Raise(confirmation);
                }
            }
        }

        public string Name { get { return _activity.Name; } }

        public string FileName
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public DelegateCommand ProceedCommand { get; }

        public InteractionRequest<INotification> SerialNumberMismatchNotificationRequest { get; }

        /// <summary>
        /// A file can be chosen while waiting for a file name, before a download and after a failed
        /// one. It cannot be chosen while downloading, while switching modes, or after a download
        /// has finished.
        /// </summary>
        public bool CanSelectFile
        {
            get
            {
                return _activity.State == State.AwaitingFileName
                    || _activity.State == State.ReadyToDownload
                    || _activity.State == State.ReadyToDownloadWithWarning
                    || _activity.State == State.DownloadFailed;
            }
        }

        /// <summary>
        /// Getting this property for any State not listed here throws ArgumentOutOfRangeException,
        /// so a new State value needs its own case.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case State.AwaitingFileName:
                        return new Instruction(Text.BrowseToFolderAndSelectTheFile);

                    case State.ReadyToDownload:
                    case State.ReadyToDownloadWithWarning:
                        return new Instruction(Text.ClickNextToLoadTheFile);

                    case State.Downloading:
                        return new Instruction(Text.DownloadingDataInstruction);

                    case State.DownloadFinished:
                        return new Instruction(Text.FileIsLoaded, Text.ClickFinishToCloseTheActivity, InstructionCharacter.Success);

                    case State.DownloadFinishedWithErrors:
                        // The activity's Errors value is placed into the localized
                        // FileIsLoadedWithErrors format string.
                        return new Instruction(
                            string.Format(Text.FileIsLoadedWithErrors, _activity.Errors),
                            Text.ClickFinishToCloseTheActivity,
                            InstructionCharacter.Warning);

                    case State.DownloadFailed:
                        return new Instruction(Text.DataDownloadFailedIntruction, InstructionCharacter.Error);
                    case State.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction);

                    case State.AwaitingModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// The button reads Finish once a download has finished, with or without errors. In every
        /// other state it reads Next.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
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
        /// As async void, this method has no caller to observe its exceptions, so the catch blocks
        /// below handle all of them. In states not listed in the switch, such as AwaitingFileName,
        /// it does nothing.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case State.ReadyToDownload:
                    case State.ReadyToDownloadWithWarning:
                    // DownloadFailed is handled the same way as the ready states, so pressing Next
                    // after a failure retries the load.
                    case State.DownloadFailed:
                        await _activity.LoadConfigurationToBalanceAsync();
                        break;
                    
                    case State.DownloadFinished:
                    case State.DownloadFinishedWithErrors:
                        _activity.Finish();
                        break;
                }
            }
            catch (Connector.ConnectorException)
            {
                // A connector failure makes the view model publish a request for a connection
                // instead of reporting an error.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception)
            {
                // Ignore errors
            }
        }

        /// <summary>
        /// These states match the states that Proceed handles. AwaitingFileName enables file
        /// selection but not this command.
        /// </summary>
        private bool CanProceed()
        {
            return _activity.State == State.ReadyToDownload
                || _activity.State == State.ReadyToDownloadWithWarning
                || _activity.State == State.DownloadFinished
                || _activity.State == State.DownloadFinishedWithErrors
                || _activity.State == State.DownloadFailed;
        }
    }
}
