/*
 * Backs the checkweigher connect screen. Host, UseLocalDemo and LocalFilePath are registered with
 * the validating base class against the activity's LanConfiguration. ConnectCommand is enabled
 * only while there are no validation errors and the core is Ready or Disconnected. Property
 * changes from the activity, driven by core state changes, refresh the command state, Instruction,
 * IsEditable and RecentHosts. Connect clears any earlier error and calls the activity; if that
 * throws, the message is kept so that Instruction shows it as a failure.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using PRIRONOR.Calralio.Checkweigher.Properties;
using Prism.Commands;

namespace PRIRONOR.Calralio.Checkweigher
{
    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    /// The view model for the <see cref="CheckweigherConnectorActivity"/>.
    /// </summary>
    /// <seealso cref="ValidatableObservableObject" />
    /// <seealso cref="PRIRONOR.Calralio.IViewModel" />
    public class CheckweigherConnectorActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly CheckweigherConnectorActivity _activity;
        private string _errorMessage;

        /// <summary>
        /// Creates an instance of the <see cref="CheckweigherConnectorActivityViewModel"/>.
        /// </summary>
        /// <param name="activity">The wrapped activity.</param>
        public CheckweigherConnectorActivityViewModel(CheckweigherConnectorActivity activity)
        {
            _activity = activity;
            // ObservesProperty makes the command re-run CanConnect whenever Host or LocalFilePath
            // raise PropertyChanged, so a fix to an invalid field can enable the button.
            ConnectCommand = new DelegateCommand(Connect, CanConnect).ObservesProperty(() => Host).ObservesProperty(() => LocalFilePath);
            // The activity raises PropertyChanged for CoreState whenever the core's state changes,
            // and that is the cue to refresh everything that depends on it.
            _activity.PropertyChanged += _activity_PropertyChanged;
            RegisterProperty<string>(LanConfiguration, nameof(Host));
            RegisterProperty<string>(LanConfiguration, nameof(UseLocalDemo));
            RegisterProperty<string>(LanConfiguration, nameof(LocalFilePath));
        }

        /// <summary>
        /// Gets the configuration of the wrapped activity.
        /// </summary>
        protected LanConfiguration LanConfiguration => _activity.Configuration;

        /// <summary>
        /// Gets the connect command.
        /// </summary>
        public DelegateCommand ConnectCommand { get; }

        /// <summary>
        /// Gets the <see cref="Instruction"/> object.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                // A stored error wins over any state text, and it stays visible until the next
                // Connect resets it.
                if (_errorMessage != null)
                {
                    return new Instruction(_errorMessage, InstructionCharacter.Failed);
                } 
                // Ready and Disconnected share the connect prompt. Connected and any other state
                // fall to the default and give an empty instruction.
                switch (_activity.CoreState)
                {
                    case CoreState.Ready:
                    case CoreState.Disconnected:
                        return new Instruction(CheckweigherConnectorText.ConnectReadyInstruction);
                    case CoreState.LoadingDevice:
                        return new Instruction(PRIRONOR.Calralio.Properties.Text.CoreStateLoadingDevice);
                    case CoreState.Connecting:
                        return new Instruction(PRIRONOR.Calralio.Properties.Text.CoreStateConnecting);
                    default:
                        return new Instruction("");
                }
            }
        }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        public string Host
        {
            get => GetProperty<string>(nameof(Host));
            set
            {
                SetProperty(nameof(Host), value);
                // Raising Host here is what lets ConnectCommand, which observes Host, re-evaluate
                // CanConnect.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets recent hosts.
        /// </summary>
        public StringCollection RecentHosts => LanConfiguration.RecentHosts;

        /// <summary>
        /// Gets or sets the local file path.
        /// </summary>
        public string LocalFilePath
        {
            get => GetProperty<string>(nameof(LocalFilePath));
            set
            {
                SetProperty(nameof(LocalFilePath), value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a bool value indicating whether to use local demo.
        /// </summary>
        public bool UseLocalDemo
        {
            get => GetProperty<bool>(nameof(UseLocalDemo));
            set
            {
                SetProperty(nameof(UseLocalDemo), value);
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsEditable));
                // Host is revalidated on every toggle. LocalFilePath is only validated while the
                // demo is on, and its error is cleared when the demo is off, so that a path that
                // is not used cannot keep HasErrors true and block CanConnect.
                Validate(nameof(Host), true);
                if (!UseLocalDemo)
                {
                    ClearError(nameof(LocalFilePath));
                }
                else
                {
                    Validate(nameof(LocalFilePath), true);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the connection params can be edited.
        /// </summary>
        public bool IsEditable => _activity.CoreState == CoreState.Ready || _activity.CoreState == CoreState.Disconnected;

        /// <inheritdoc />
        public string Name => _activity.Name;

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // CanConnect depends on CoreState, so the command must be re-queried each time the
            // activity reports a change.
            ConnectCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(IsEditable));
            RaisePropertyChanged(nameof(RecentHosts));
        }

        /// <summary>
        /// Because this is async void, nothing can catch its exceptions, so all of them are handled
        /// here.
        /// </summary>
        private async void Connect()
        {
            try
            {
                _errorMessage = null;
                await _activity.Connect();
            }
            catch (Exception ex)
            {
                // Instruction is raised by hand because failing to connect may leave CoreState
                // unchanged, and then the activity would not trigger a refresh.
                _errorMessage = ex.Message;
                RaisePropertyChanged(nameof(Instruction));
            }
        }

        private bool CanConnect()
        {
            // For example, core Disconnected with no errors gives true; core Connecting gives
            // false, and so does any validation error, whatever the state.
            return !HasErrors && (_activity.CoreState == CoreState.Ready || _activity.CoreState == CoreState.Disconnected);
        }
    }
}
