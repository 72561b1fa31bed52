/*
 * Binds the serial number activity to the screen: the edited number is passed through to the
 * activity, and the held number and the instruction are refreshed when the activity reports
 * changes. ProceedCommand starts the write. The instruction is chosen from the activity's State
 * and, in Error, from its ErrorState. Exceptions from the write are handled here, because the
 * command runs an async void method.
 */
using System;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Inspection
{
    /// <summary>
    /// View model of the serial number step: the number to write, the one the balance holds and
    /// the instruction for the activity's state.
    /// </summary>
    public abstract class SerialNumberBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();
        private readonly IEventNotifier _eventNotifier;

        protected SerialNumberBaseActivityViewModel(SerialNumberBaseActivity activity, IEventNotifier eventNotifier)
        {
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
            _eventNotifier = eventNotifier ?? throw new ArgumentNullException(nameof(eventNotifier));
            // Registers MainSerialNumber against the activity's property of the same name, which
            // GetProperty and SetProperty below then use.
            RegisterProperty<string>(Activity, nameof(SerialNumberBaseActivity.MainSerialNumber));
            ProceedCommand = new DelegateCommand(Proceed);
            // Instruction and CurrentMainSerialNumber only read the activity, so its notifications
            // are forwarded under the view model's names; other property names are ignored.
            Activity.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SerialNumberBaseActivity.State))
                {
                    RaisePropertyChanged(nameof(Instruction));
                }
                else if (e.PropertyName == nameof(SerialNumberBaseActivity.CurrentMainSerialNumber))
                {
                    RaisePropertyChanged(nameof(CurrentMainSerialNumber));
                }
            };
        }

        protected SerialNumberBaseActivity Activity { get; }

        public string Name => Activity.Name;

        public DelegateCommand ProceedCommand { get; }

        public string MainSerialNumber
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public string CurrentMainSerialNumber => Activity.CurrentMainSerialNumber;

        public virtual Instruction Instruction
        {
            get
            {
                switch (Activity.State)
                {
                    case SerialNumberState.SwitchingMode:
                    case SerialNumberState.AwaitingModeSwitch:
                        return new Instruction(Text.SwitchingToServiceModeInstruction, Text.PleaseWait);
                    case SerialNumberState.AwaitingApprovedModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case SerialNumberState.Loading:
                        return new Instruction(Text.PleaseWait);
                    case SerialNumberState.Error:
                        // In Error, only InvalidSerialNumber gives the correctable warning; any
                        // other error state, such as NoConnection, shows the instrument-busy
                        // error.
                        return Activity.ErrorState == ErrorState.InvalidSerialNumber
                            ? new Instruction(Text.InvalidSerialNumber, Text.SerialNumberInstruction, InstructionCharacter.Warning)
                            : new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.ErrorMessage);
                    default:
                        return new Instruction(Text.SerialNumberInstruction);
                }
            }
        }

        /// <summary>
        /// Runs as async void for the command, so every exception is caught here. A
        /// ConnectorException, which Finish rethrows after a lost connection, publishes
        /// ConnectionRequiredEvent. Anything else, such as the InvalidOperationException for a call
        /// outside Editing or Error, is only logged.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                await Activity.Finish();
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
    }
}
