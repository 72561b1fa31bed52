/*
 * Shows a pump module's home screen: it exposes the activity's connection state and module
 * identity fields, turns the core's state changes into a status line, and offers Reconnect and
 * Refresh commands. The constructor hooks both event sources. Any activity property change
 * re-raises every binding and re-queries Reconnect's availability, while core state changes set
 * ReconnectStatus. Reconnect awaits the core and writes an empty or a formatted error status.
 * Refresh gates itself through _canRefresh while awaiting the activity's content update, and both
 * handlers are async void, so nothing awaits them.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Prism.Commands;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.HomeScreen
{
    using Properties = PRIRONOR.Calralio.Properties;

    public class HomeActivityViewModel : ObservableObject, IViewModel
    {
        /// <summary>
        /// Every displayed value comes from _activity; the identity properties below read its
        /// Ql3PumpModuleState on each get, so nothing here caches them.
        /// </summary>
        private readonly HomeActivity _activity;
        private readonly ICore _core;
        /// <summary>
        /// Starts empty, so no status text shows until the core reports a state that maps to one.
        /// </summary>
        private string _reconnectStatus = "";

        public string Name => _activity.Name;

        public DelegateCommand ReconnectCommand { get; }

        public DelegateCommand RefreshCommand { get; }

        public string ReconnectStatus
        {
            get => _reconnectStatus;
            private set
            {
                // The equality check keeps repeated identical texts, such as several empty
                // assignments in a row, from raising PropertyChanged again.
                if (_reconnectStatus != value)
                {
                    _reconnectStatus = value;
                    RaisePropertyChanged(nameof(ReconnectStatus));
                }
            }
        }

        public bool IsConnected => _activity.IsConnected;
        /// <summary>
        /// Both connection properties are refreshed together by RaiseAllPropertiesChanged whenever
        /// the activity reports a change.
        /// </summary>
        public bool IsNotConnected => !_activity.IsConnected;

        public string InstrumentType => _activity.Ql3PumpModuleState.InstrumentType;
        public string SwVersion => _activity.Ql3PumpModuleState.SwVersion;
        public string Tdnr => _activity.Ql3PumpModuleState.Tdnr;
        public string SrNumber => _activity.Ql3PumpModuleState.SrNumber;
        
        /// <summary>
        /// Starts true so Refresh is available at once; only Refresh itself changes it.
        /// </summary>
        private bool _canRefresh = true;

        /// <summary>
        /// Subscribes to the core and keeps the subscription until the core reports Off.
        /// </summary>
        public HomeActivityViewModel(HomeActivity activity, ICore core)
        {
            // Both dependencies are required because the constructor subscribes to events on them
            // straight away.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            _activity = activity;
            _core = core;

            // CanReconnect and CanRefresh are re-queried only when RaiseCanExecuteChanged is
            // called: Reconnect's from activity changes, Refresh's from inside Refresh. A core
            // state change alone does not re-query Reconnect.
            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);

            // These subscriptions tie this instance to the activity and the core; in this class
            // only the core handler is ever removed, on Off.
            _activity.PropertyChanged += _activity_PropertyChanged;
            _core.CoreStateChanged += _core_CoreStateChanged;
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            // The state is read from _core at the time the event is handled, not from the event
            // arguments.
            switch (_core.CoreState)
            {
                case CoreState.Off:
                    // Unsubscribes on Off, so later state changes no longer update ReconnectStatus
                    // for this instance.
                    _core.CoreStateChanged -= _core_CoreStateChanged;
                    ReconnectStatus = "";
                    break;
                case CoreState.Active:
                // No progress text in settled states; Error is shown through IsConnected and the
                // Reconnect command.
                case CoreState.Error:
                    ReconnectStatus = "";
                    break;
                // Each transitional state sets its own localized text from Properties.Text; a
                // state not listed in this switch leaves the previous text in place.
                case CoreState.Scanning:
                    ReconnectStatus = Properties.Text.CoreStateConnecting;
                    break;
                case CoreState.Working:
                    ReconnectStatus = Properties.Text.CoreStateDisconnecting;
                    break;
                case CoreState.Init:
                    ReconnectStatus = Properties.Text.CoreStateLoadingDevice;
                    break;
                case CoreState.Invalid:
                    ReconnectStatus = Properties.Text.CoreStateUninitialized;
                    break;
                case CoreState.Prepare:
                    ReconnectStatus = Properties.Text.CoreStateScanningForDevice;
                    break;
                case CoreState.Identifying:
                    ReconnectStatus = Properties.Text.CoreStateIdentifyingDevice;
                    break;
                case CoreState.Ready:
                    ReconnectStatus = Properties.Text.CoreStateUnloadingDevice;
                    break;
            }
        }

        /// <summary>
        /// Any activity change refreshes every bound property and the Reconnect command's enabled
        /// state.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
            ReconnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// async void command handler: every exception is caught so none escapes to the dispatcher.
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                // With CancellationToken.None a started reconnect runs until the core completes or
                // throws.
                await _core.ReconnectAsync(CancellationToken.None);
                // Cleared only after the await succeeds; during the attempt the core's state
                // events fill ReconnectStatus.
                ReconnectStatus = "";
            }
            catch (Connector.ConnectorNoDeviceFoundException)
            {
                // The no-device case is caught first and shows the device-not-found text; other
                // connector errors show their own message, and any other exception falls back to
                // the same device-not-found text.
                ReconnectStatus = string.Format(Properties.Text.ConnectionAttemptError, Balance.Properties.Text.DeviceCannotBeFound);
            }
            catch (Connector.ConnectorException ex)
            {
                ReconnectStatus = string.Format(Properties.Text.ConnectionAttemptError, ex.Message);
            }
            catch (Exception)
            {
                ReconnectStatus = string.Format(Properties.Text.ConnectionAttemptError, Balance.Properties.Text.DeviceCannotBeFound);
            }
        }

        /// <summary>
        /// Reconnect is only offered after the core has reached Error.
        /// </summary>
        private bool CanReconnect()
        {
            return _core.CoreState == CoreState.Error;
        }

        private async void Refresh()
        {
            try
            {
                // Disables Refresh for the duration so repeated clicks cannot overlap updates.
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                // Exceptions from the update are swallowed, so a failed refresh shows no text,
                // unlike Reconnect.
                await _activity.UpdateContent(CancellationToken.None);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Re-enabled in finally, so a failed update does not leave the button disabled.
                _canRefresh = true;
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanRefresh()
        {
            return _canRefresh;
        }
    }
}
