/*
 * Presents the serial number activity to the view. It maps the activity state to an instruction,
 * mirrors the current serial numbers and the edited values from the activity, and gates the
 * proceed command on state and validation. Any activity property change refreshes the command,
 * Instruction and CanEdit, and validation error changes refresh the command. Proceeding needs an
 * online core: if it is offline, a connection request is published, and if it is still offline
 * afterwards the activity is closed instead of finished.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex.SerialNumber
{
    public class SerialNumberActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly SerialNumberActivity _activity;
        
        private readonly IEventNotifier _eventNotifier;

        private readonly ICore _core;

        public string Name
        {
            get { return _activity.Name; }
        }

        /// <summary>
        /// Each state has its own text and only Error is shown as a warning; a value outside the
        /// enum throws.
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

        public DelegateCommand ProceedCommand { get; private set; }

        public bool IsModularBalance
        {
            get { return _activity.IsModularBalance; }
        }

        public bool IsCompactBalance
        {
            get { return _activity.IsCompactBalance; }
        }

        public string CurrentMainSerialNumber
        {
            get { return _activity.CurrentMainSerialNumber; }
        }

        public string CurrentTerminalSerialNumber
        {
            get { return _activity.CurrentTerminalSerialNumber; }
        }

        /// <summary>
        /// Edited values live in the base property store and are registered against the activity's
        /// property of the same name in the constructor.
        /// </summary>
        public string MainSerialNumber
        {
            get { return GetProperty<string>("MainSerialNumber"); }
            set { SetProperty("MainSerialNumber", value); }
        }

        public string TerminalSerialNumber
        {
            get { return GetProperty<string>("TerminalSerialNumber"); }
            set { SetProperty("TerminalSerialNumber", value); }
        }

        public SerialNumberActivityViewModel(SerialNumberActivity activity,
                                             IEventNotifier eventNotifier,
                                             ICore core)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;
            _core = core;

            // The command re-evaluates when MainSerialNumber changes. TerminalSerialNumber is not
            // observed, so its edits reach the command only through the error and activity
            // handlers.
            ProceedCommand =
                new DelegateCommand(Proceed, CanProceed).ObservesProperty(
                    () => MainSerialNumber);

            RegisterProperty<string>((INotifyPropertyChanged)_activity, "MainSerialNumber");
            RegisterProperty<string>((INotifyPropertyChanged)_activity, "TerminalSerialNumber");

            ((ObservableObject)_activity).PropertyChanged += _activity_PropertyChanged;
            base.ErrorsChanged += SerialNumberActivityViewModel_ErrorsChanged;
        }

        /// <summary>
        /// Every activity change, whatever the property, refreshes the command and the
        /// state-derived Instruction and CanEdit.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("Instruction");
            RaisePropertyChanged("CanEdit");
        }

        private void SerialNumberActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Being async void, it catches and logs every exception itself so none escapes to the
        /// command.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                if (_core.CoreState != CoreState.Online)
                {
                    _eventNotifier.Publish(new ConnectionRequiredEvent());
                }

                // The state is read again after publishing, so only a core that is still offline
                // closes the activity.
                if (_core.CoreState != CoreState.Online)
                {
                    _activity.Close();
                    return;
                }

                await _activity.Finish();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Proceeding is allowed only in Editing or Error and with no validation errors; CanEdit
        /// uses the same two states without the validation check.
        /// </summary>
        private bool CanProceed()
        {
            return (_activity.State == SerialNumberState.Editing || _activity.State == SerialNumberState.Error) && !HasErrors;
        }

        public bool CanEdit
        {
            get { return _activity.State == SerialNumberState.Editing || _activity.State == SerialNumberState.Error; }
        }

        private static readonly ILogger Logger = new PRIRONOR.Calralio.Logging.Logger();
    }
}
