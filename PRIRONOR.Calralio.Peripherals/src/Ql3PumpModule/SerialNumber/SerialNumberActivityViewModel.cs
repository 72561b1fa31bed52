/*
 * Exposes the serial number activity to the view. It maps the activity's state to an instruction,
 * mirrors the current and new serial numbers, and offers a proceed command that calls Finish. Any
 * activity property change refreshes the instruction, the current serial, CanEdit and the command.
 * A change in validation errors re-queries the command, so it stays disabled while the entered
 * serial is invalid.
 */
using Prism.Commands;
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.SerialNumber
{
    public class SerialNumberActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Private Fields

        private static readonly ILogger Logger = new Logger();

        private readonly SerialNumberActivity _activity;

        private readonly IEventNotifier _eventNotifier;

        #endregion Private Fields

        #region Public Properties

        public string Name => _activity.Name;

        /// <summary>
        /// Editing and Finished share the same prompt and Error shows a warning; any state without
        /// a case throws ArgumentOutOfRangeException.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case SerialNumberState.Editing:
                    case SerialNumberState.Finished:
                        return new Instruction(Text.SerialNumberInstruction);

                    case SerialNumberState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction);

                    case SerialNumberState.AwaitingModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);

                    case SerialNumberState.Loading:
                        return new Instruction(Text.DownloadingDataInstruction);

                    case SerialNumberState.Error:
                        return new Instruction(Text.DataDownloadFailedIntruction, InstructionCharacter.Warning);

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

        }


        public DelegateCommand ProceedCommand { get; }

        public bool IsModularBalance => _activity.IsModularBalance;

        public bool IsCompactBalance => _activity.IsCompactBalance;

        public string CurrentDeviceSerialNumber => _activity.CurrentDeviceSerialNumber;

        /// <summary>
        /// Gets or sets the new device serial number.
        /// </summary>
        /// <value>
        /// The new device serial number.
        /// </value>
        public string NewDeviceSerialNumber
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
            }
        }

        #endregion Public Properties
        #region Constructors

        public SerialNumberActivityViewModel(SerialNumberActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;

            ProceedCommand = new DelegateCommand(Proceed, CanProceed);

            // Registers the activity's NewDeviceSerialNumber with the base class; the GetProperty
            // and SetProperty calls in NewDeviceSerialNumber rely on this registration.
            RegisterProperty<string>(_activity, nameof(_activity.NewDeviceSerialNumber));

            _activity.PropertyChanged += _activity_PropertyChanged;

            ErrorsChanged += SerialNumberActivityViewModel_ErrorsChanged;

        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Reacts to every activity property without filtering by name, since the instruction, the
        /// edit flag and the command all follow State.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(CurrentDeviceSerialNumber));
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(CanEdit));
        }

        private void SerialNumberActivityViewModel_ErrorsChanged(object sender, System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Declared async void because DelegateCommand takes a plain Action, so every exception is
        /// handled here. A ConnectorException is turned into a ConnectionRequiredEvent, and
        /// anything else, such as the InvalidOperationException Finish throws from a wrong state,
        /// is logged.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                await _activity.Finish();
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Requires Editing or Error, the same states Finish accepts, and no current validation
        /// errors.
        /// </summary>
        private bool CanProceed()
        {
            return (_activity.State == SerialNumberState.Editing ||
                _activity.State == SerialNumberState.Error) && !HasErrors;
        }

        #endregion Private Methods
        /// <summary>
        /// Editing is allowed in the same two states, so the input is locked while Loading and
        /// after Finished.
        /// </summary>
        public bool CanEdit => (_activity.State == SerialNumberState.Editing ||
                                _activity.State == SerialNumberState.Error);
    }
}
