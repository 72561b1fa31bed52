using System;
using System.Windows;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using System.ComponentModel;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <summary>
    /// Represents the view model for the <see cref="AlibiMemoryActivity"/>.
    /// </summary>
    public class AlibiMemoryActivityViewModel : ObservableObject, IViewModel
    {
        public AlibiMemoryActivityViewModel(AlibiMemoryActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;
            _activity.PropertyChanged += _activity_PropertyChanged;

            FormatCommand = new DelegateCommand(Format, CanFormat);
            FinishCommand = new DelegateCommand(Finish, CanFinish);
            ConfirmationRequest = new InteractionRequest<IConfirmation>();
        }

        private readonly AlibiMemoryActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        /// <summary>
        /// Instruction and both commands' can-execute all depend on State, so each state change
        /// refreshes all three.
        /// </summary>
        void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                RaisePropertyChanged("Instruction");
                FormatCommand.RaiseCanExecuteChanged();
                FinishCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets the name of the activity.
        /// </summary>
        public string Name
        {
            get
            {
                return _activity.Name;
            }
        }

        /// <summary>
        /// Gets the command for formatting the alibi memory.
        /// </summary>
        public DelegateCommand FormatCommand { get; }

        /// <summary>
        /// Gets the command to finishing the use of the alibi memory.
        /// </summary>
        public DelegateCommand FinishCommand { get; }

        /// <summary>
        /// Gets the intereaction for opening the confirmation dialog.
        /// </summary>
        public InteractionRequest<IConfirmation> ConfirmationRequest { get; }

        /// <summary>
        /// Gets the instrction to show the user.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case AlibiMemoryActivityState.NoLft:
                        return new Instruction(Text.AlibiFunctionLftOnly);
                    case AlibiMemoryActivityState.OldSoftware:
                        return new Instruction(Text.AlibiFunctionHigherSoftwareOnly);
                    case AlibiMemoryActivityState.OldHardware:
                        return new Instruction(Text.AlibiFunctionSupportedHardwareOnly);

                    case AlibiMemoryActivityState.Ready:
                        return new Instruction(Text.FormatMemoryInstruction);
                    case AlibiMemoryActivityState.Formatting:
                        return new Instruction(Text.FormattingMemory);
                    case AlibiMemoryActivityState.FormattingFailed:
                        return new Instruction(Text.AlibiMemoryFormattingFailed, InstructionCharacter.Alert);
                    case AlibiMemoryActivityState.ReadyToFinish:
                    case AlibiMemoryActivityState.Restarting:
                        return new Instruction(Text.AlibiMemoryFormatted, InstructionCharacter.Approve);
                    case AlibiMemoryActivityState.AwaitingServiceMode:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case AlibiMemoryActivityState.Initialized:
                        // Before the checks finish no instruction text is shown.
                        return new Instruction("");
                    default:
                        // Any state added to the enum needs its own case here, or reading the
                        // instruction throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Method for handling the format of the memory unit.
        /// </summary>
        private async void Format()
        {
            try
            {
                var confirmation = new Confirmation(Confirmation.ConfirmationMode.OkCancel)
                {
                    Title = Name,
                    Content = Text.AlibiMemoryFormattingConfirmation,
                    AcceptLabel = Text.FormatMemory,
                    CancelLabel = PRIRONOR.Calralio.Properties.Text.Cancel
                };

                // The interaction is raised and then Confirmed is read right away, so the dialog
                // has to set the result before Raise returns.
                ConfirmationRequest.Raise(confirmation);

                if (confirmation.Confirmed)
                {
                    await _activity.FormatAsync();
                }
            }
            catch (Connector.ConnectorException)
            {
                // Connection loss is published as an event instead of being logged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Method for determining whether the format command can execute.
        /// </summary>
        /// <returns><code>true</code> if the command can execute; otherwise <code>false</code>.</returns>
        private bool CanFormat()
        {
            return _activity.State == AlibiMemoryActivityState.Ready;
        }

        /// <summary>
        /// Method for handling the finishing of the unit.
        /// </summary>
        private async void Finish()
        {
            try
            {
                await _activity.Finish();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Method for determining whether the finish command can execute.
        /// </summary>
        /// <returns><code>true</code> if the command can execute; otherwise <code>false</code>.</returns>
        private bool CanFinish()
        {
            return (_activity.State == AlibiMemoryActivityState.ReadyToFinish) ||
                (_activity.State == AlibiMemoryActivityState.FormattingFailed) ||
                (_activity.State == AlibiMemoryActivityState.NoLft) ||
                (_activity.State == AlibiMemoryActivityState.OldSoftware) ||
                (_activity.State == AlibiMemoryActivityState.OldHardware);
        }
        private static readonly ILogger Logger = new Logger();
    }
}
