/*
 * View model for the LAN connect screen. It finds the single LanSicsConnector among the core's
 * connectors and registers that connector's LanConfiguration as the source of its text-valued Host
 * and Port properties, with Port converted by FromString. The Connect command is enabled only
 * while the core is Ready and no validation errors exist. It is re-evaluated on core state changes
 * and on Host or Port edits. Connecting saves the configuration and asks the core to connect;
 * failures appear as a caution instruction and are logged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics.Connector.Properties;
using PRIRONOR.Calralio.Shell.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.Sics.Connector
{
    public class LanSicsConnectorActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly ICore _core;
        private readonly LanSicsConnectorActivity _activity;
        private readonly LanSicsConnector _connector;
        private Instruction _instruction;

        public string Name => _activity.Name;

        public DelegateCommand ConnectCommand { get; }

        public LanConfiguration LanConfiguration => _connector.Configuration as LanConfiguration;

        public Instruction Instruction
        {
            get => _instruction;
            private set
            {
                if (value != _instruction)
                {
                    _instruction = value;
                    RaisePropertyChanged(nameof(Instruction));
                }
            }
        }

        public bool IsEditable { get; private set; }

        public string Host
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                RaisePropertyChanged(nameof(Host));
            }
        }

        public string Port
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                RaisePropertyChanged(nameof(Port));
            }
        }

        public LanSicsConnectorActivityViewModel(ICore core, LanSicsConnectorActivity activity)
        {
            // Sets the field directly, so no change notification fires during construction; this
            // runs before the argument checks.
            _instruction = new Instruction(SicsConnectorText.ConnectOverLan);

            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            _core = core;
            _activity = activity;

            // Initial editability mirrors the core state; _core_CoreStateChanged keeps it current.
            IsEditable = _core.CoreState == CoreState.Ready;

            _core.CoreStateChanged += _core_CoreStateChanged;

            ConnectCommand = new DelegateCommand(Connect, CanConnect);

            // Single throws unless exactly one connector's type name is LanSicsConnector. The cast
            // gives access to the shared LanConfiguration instance.
            _connector = (LanSicsConnector)_core.Connectors.Single(c => c.GetType().Name == nameof(LanSicsConnector));

            RegisterProperty<string>(LanConfiguration, nameof(Host));
            // The two converters pass Port text through FromString on the way in and int.ToString
            // on the way out.
            RegisterProperty<int, string>(LanConfiguration, nameof(Port), FromString, i => i.ToString());

            // Re-runs CanConnect, which checks HasErrors, after each Host or Port change.
            ConnectCommand.ObservesProperty(() => Host).ObservesProperty(() => Port);
        }

        /// <summary>
        /// Accepts 1 to 10 characters that int.TryParse reads with NumberStyles.Any in the current
        /// culture. "8001" gives 8001, and with "," as group separator "8,001" also gives 8001. An
        /// empty or 11-character string throws a length error, and "9999999999" (10 characters,
        /// above int.MaxValue) throws ValueIsOutOfRange.
        /// </summary>
        private int FromString(string stringValue)
        {
            if (stringValue == null)
            {
                throw new ArgumentNullException(nameof(stringValue));
            }

            if (stringValue.Length > 10)
            {
                throw new ArgumentException(string.Format(SicsConnectorText.InputLengthMustBeSmaller, 11));
            }

            if (stringValue.Length < 1)
            {
                throw new ArgumentException(string.Format(SicsConnectorText.InputLengthMustBeGreater, 0));
            }

            if (!int.TryParse(stringValue, NumberStyles.Any, CultureInfo.CurrentCulture, out var intValue))
            {
                throw new ArgumentException(SicsConnectorText.ValueIsOutOfRange);
            }

            return intValue;
        }

        /// <summary>
        /// On every core state change it recomputes IsEditable, asks the command to re-query
        /// CanConnect, and shows text for the new state. Ready and Connected both show the default
        /// prompt, and unlisted states leave the instruction unchanged.
        /// </summary>
        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            IsEditable = _core.CoreState == CoreState.Ready;
            RaisePropertyChanged(nameof(IsEditable));

            ConnectCommand.RaiseCanExecuteChanged();

            switch(_core.CoreState)
            {
                case CoreState.Ready:
                case CoreState.Connected:
                    Instruction = new Instruction(SicsConnectorText.ConnectOverLan);
                    break;
                case CoreState.Connecting:
                    Instruction = new Instruction(Text.CoreStateConnecting);
                    break;
                case CoreState.Disconnecting:
                    Instruction = new Instruction(Text.CoreStateDisconnecting);
                    break;
                case CoreState.Disconnected:
                    Instruction = new Instruction(Text.CoreStateDisconnected);
                    break;
                case CoreState.LoadingDevice:
                    Instruction = new Instruction(Text.CoreStateLoadingDevice);
                    break;
                case CoreState.Uninitialized:
                    Instruction = new Instruction(Text.CoreStateUninitialized);
                    break;
                case CoreState.ScanningForDevice:
                    Instruction = new Instruction(Text.CoreStateScanningForDevice);
                    break;
                case CoreState.IdentifyingDevice:
                    Instruction = new Instruction(Text.CoreStateIdentifyingDevice);
                    break;
                case CoreState.UnloadingDevice:
                    Instruction = new Instruction(Text.CoreStateUnloadingDevice);
                    break;
                default:
                    break;
            }
        }

        private bool CanConnect()
        {
            return IsEditable && !HasErrors;
        }

        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Because this is async void, its exceptions are caught here; an uncaught one would be
        /// raised on the synchronization context instead of reaching the command.
        /// </summary>
        private async void Connect()
        {
            try
            {
                // Saved before connecting, so the entered host and port persist even when the
                // attempt fails.
                LanConfiguration.Save();

                await _core.ConnectAsync(CancellationToken.None, _connector);
            }
            catch (Exception ex)
            {
                // Falls back to a generic text when the exception carries no message.
                var message = string.IsNullOrEmpty(ex.Message) ? Text.GeneralConnectionAttemptError : string.Format(Text.ConnectionAttemptError, ex.Message);
                Instruction = new Instruction(message, InstructionCharacter.Caution);
                Logger.Error(ex);
            }
        }
    }
}
