/*
 * Builds the connect choices shown to the user from the core's connectors and runs the one that is
 * picked. The constructor fills ConnectOptions once. The connect command either asks the core to
 * connect directly or activates an activity named after a connector type. Core state changes
 * re-query both commands, which are enabled only in Ready, and set the Instruction text that
 * reports progress. Connect failures are written to Instruction, and a missing driver is also
 * published as an event.
 */
namespace PRIRONOR.Calralio.Shell
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using PRIRONOR.Calralio.Localization;
    using PRIRONOR.Calralio.Logging;
    using Prism.Commands;

    /// <summary>
    /// One entry in the connect list. Connector stays null for the generic entry, and that makes
    /// Connect ask the core to connect instead of opening a connector activity.
    /// </summary>
    public class ConnectOption
    {
        public string Name { get; internal set; }
        public Connector.IConnector Connector { get; internal set; }
        public bool IsHyperLinkPresent { get; protected set; }
    }

    public class ConnectActivityViewModel : ObservableObject, ILocalized, IViewModel
    {
        private readonly ICore _core;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMediaManager _mediaManager;

        private string _instruction;

        public string Name
        {
            get { return ""; }
        }

        public DelegateCommand<ConnectOption> ConnectCommand { get; private set; }
        public DelegateCommand LoadDeviceOfflineCommand { get; private set; }
        //Opens  user manual via mediamanager
        public DelegateCommand OpenUserManualCommand { get; private set; }

        /// <summary>
        /// Holds text already taken from resources, so after a language change the new language
        /// shows only when a later state change rewrites it.
        /// </summary>
        public string Instruction
        {
            get { return _instruction; }
            private set
            {
                if (value != _instruction)
                {
                    _instruction = value;
                    this.RaisePropertyChanged(nameof(this.Instruction));
                }
            }
        }

        public List<ConnectOption> ConnectOptions { get; } = new List<ConnectOption>();

        /// <summary>
        /// Only core is checked for null. eventNotifier and mediaManager are used only when a
        /// missing-driver error arrives or the manual is opened.
        /// </summary>
        public ConnectActivityViewModel(ICore core, IEventNotifier eventNotifier, IMediaManager mediaManager)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            this._core = core;
            this._eventNotifier = eventNotifier;
            this._mediaManager = mediaManager;

            // Both guards read CoreState, so they must be re-queried on every state change;
            // _core_CoreStateChanged does this.
            this.ConnectCommand = new DelegateCommand<ConnectOption>(this.Connect, this.CanConnect);
            this.LoadDeviceOfflineCommand = new DelegateCommand(this.LoadDeviceOffline, this.CanLoadDeviceOffline);
            this.OpenUserManualCommand = new DelegateCommand(this.OpenUserManual);

            this._core.CoreStateChanged += this._core_CoreStateChanged;

            // With exactly one connector, the only entry carries that connector, so even a
            // connector that needs no configuration is reached through its activity. With zero
            // connectors the else branch adds nothing and the list stays empty.
            if (this._core.Connectors.Count() == 1)
            {
                this.ConnectOptions.Add(new ConnectOption { Name = this._core.Connectors.ElementAt(0).Name, Connector = this._core.Connectors.First() });
                
            }
            else
            {
                // All connectors that need no configuration share one generic entry without a
                // Connector. Each connector that needs configuration gets its own entry. For
                // example, A (no configuration) with B and C (configuration) gives three entries:
                // generic, B, C.
                if (_core.Connectors.Any(connector => !connector.RequiresConfiguration))
                {
                    this.ConnectOptions.Add(new ConnectOption { Name = Properties.LarsText.ConnectDevice});
                }
                foreach (Connector.IConnector connector in this._core.Connectors.Where(connector => connector.RequiresConfiguration))
                {
                    // A name that contains the lower-case word checkweigher, matched
                    // case-sensitively, gets the subclass that carries a link.
                    this.ConnectOptions.Add(
                        !connector.Name.Contains("Checkweigher".ToLower())
                            ? new ConnectOption {Name = connector.Name, Connector = connector}
                            : new ConnectOptionCheckweigher(connector, _mediaManager));
                }
            }

            LocalizationManager.RegisterProperty(this);
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            this.ConnectCommand.RaiseCanExecuteChanged();
            this.LoadDeviceOfflineCommand.RaiseCanExecuteChanged();

            // Any state not listed here leaves Instruction as it was; Ready and Connected clear
            // it.
            switch (this._core.CoreState)
            {
                case CoreState.Ready:
                case CoreState.Connected:
                    this.Instruction = "";
                    break;
                case CoreState.Connecting:
                    this.Instruction = Calralio.Properties.Text.CoreStateConnecting;
                    break;
                case CoreState.Disconnecting:
                    this.Instruction = Calralio.Properties.Text.CoreStateDisconnecting;
                    break;
                case CoreState.Disconnected:
                    this.Instruction = Calralio.Properties.Text.CoreStateDisconnected;
                    break;
                case CoreState.LoadingDevice:
                    this.Instruction = Calralio.Properties.Text.CoreStateLoadingDevice;
                    break;
                case CoreState.Uninitialized:
                    this.Instruction = Calralio.Properties.Text.CoreStateUninitialized;
                    break;
                case CoreState.ScanningForDevice:
                    this.Instruction = Calralio.Properties.Text.CoreStateScanningForDevice;
                    break;
                case CoreState.IdentifyingDevice:
                    this.Instruction = Calralio.Properties.Text.CoreStateIdentifyingDevice;
                    break;
                case CoreState.UnloadingDevice:
                    this.Instruction = Calralio.Properties.Text.CoreStateUnloadingDevice;
                    break;
            }
        }

        /// <summary>
        /// Runs as async void from the command, so both branches catch every exception and report
        /// it through Instruction instead of throwing.
        /// </summary>
        private async void Connect(ConnectOption connectOption)
        {
            if (connectOption.Connector == null)
            {
                try
                {
                    await this._core.ConnectAsync(CancellationToken.None);
                }
                catch (Exception exception)
                {
                    // An empty message gives the general error text. Otherwise, while a connection
                    // object exists, the message goes on a new line after a label and in quotes;
                    // without one it is inserted as is.
                    this.Instruction = string.IsNullOrEmpty(exception.Message) ? Calralio.Properties.Text.GeneralConnectionAttemptError : string.Format(Calralio.Properties.Text.ConnectionAttemptError,
                        this._core.Connection is object ? "\r\n" + Calralio.Properties.Text.MessageFromTheInstrument + ": \"" + exception.Message + "\"" : exception.Message);

                    if (exception is MissingDriverException missingDriverException)
                    {
                        this._eventNotifier.Publish(new MissingDriverEvent(missingDriverException.Type, missingDriverException.Description, missingDriverException.InstallerPath));
                    }
                }
            }
            else
            {
                try
                {
                    // The id is the connector's full type name plus Activity. For example, type
                    // A.B.FooConnector gives A.B.FooConnectorActivity.
                    string activityId = connectOption.Connector.GetType().FullName + "Activity";
                    await this._core.ActivateActivityAsync(activityId);
                }
                catch (Exception ex)
                {
                    this.Instruction = string.Format(Calralio.Properties.Text.ConnectionAttemptError, ex.Message);
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// The option argument is ignored; any option can connect only while the core is Ready.
        /// </summary>
        private bool CanConnect(ConnectOption connectOption)
        {
            return this._core.CoreState == CoreState.Ready;
        }

        private void LoadDeviceOffline()
        {
            this._core.LoadDeviceOffline();
        }

        private bool CanLoadDeviceOffline()
        {
            return this._core.CoreState == CoreState.Ready;
        }
        
        private void OpenUserManual()
        {
            this._mediaManager.OpenDocument("LarsUserManual");
        }

        /// <summary>
        /// Raising all properties makes bindings read every value again.
        /// </summary>
        public void NotifyLanguageChange()
        {
            this.RaiseAllPropertiesChanged();
        }

        private static readonly ILogger Logger = new Logging.Logger();
    }
}
