/*
 * Presents a HomeActivity's device details and connection state to a Prism view, and offers
 * reconnect and refresh commands. Any property change on the activity is forwarded as a change of
 * all properties. Core state changes become a localized ReconnectStatus text. Reconnect calls the
 * core's ReconnectAsync and is available only while the core reports NoDeviceFound. Refresh calls
 * the activity's UpdateContent and is disabled while its own update runs.
 */
using System;
using Prism.Commands;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex
{
    public class HomeActivityViewModel : ObservableObject, IViewModel
    {
        #region private members 
        private readonly HomeActivity _activity;
        private readonly ICore _core;
        #endregion

        #region public properties
        public string Name { get { return _activity.Name; } }
        public DelegateCommand ReconnectCommand { get; }
        public DelegateCommand RefreshCommand { get; }

        /// <summary>
        /// Starts empty, so no status text shows until a core state change or a reconnect attempt
        /// sets one.
        /// </summary>
        private string _reconnectStatus = "";
        public string ReconnectStatus
        {
            get { return _reconnectStatus; }
            // The equality check suppresses repeated notifications when the same text is set
            // again.
            private set
            {
                if (_reconnectStatus != value)
                {
                    _reconnectStatus = value;
                    RaisePropertyChanged("ReconnectStatus");
                }
            }
        }

        /// <summary>
        /// Read live from the activity. The view only learns of changes when the activity raises
        /// PropertyChanged, which re-raises every property here.
        /// </summary>
        public bool IsConnected
        {
            get { return _activity.IsConnected; }
        }

        public bool IsNotConnected
        { 
            get { return !_activity.IsConnected; }
        }

        /// <summary>
        /// Device fields are read through EasyScanState on each get and are not cached.
        /// </summary>
        public string InstrumentType
        {
            get { return _activity.EasyScanState.InstrumentType; }
        }

        public string SwVersion
        {
            get { return _activity.EasyScanState.SwVersion; }
        }

        public string Tdnr
        {
            get { return _activity.EasyScanState.Tdnr; }
        }

        public string SrNumber
        {
            get { return _activity.EasyScanState.SrNumber; }
        }
        #endregion

        /// <summary>
        /// Starts true, so Refresh is enabled until a refresh is running.
        /// </summary>
        bool _canRefresh = true;

        public HomeActivityViewModel(HomeActivity activity, ICore core)
        {
            if (activity == null)
                throw new ArgumentNullException("activity");
            if (core == null)
                throw new ArgumentNullException("core");

            _activity = activity;
            _core = core;

            // Reconnect is only enabled when no device is found; its CanExecute is re-queried from
            // _activity_PropertyChanged, which fires after each state change.
            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);

            // The activity subscription is never removed in this class. Only the core subscription
            // is detached, on Shutdowned.
            _activity.PropertyChanged += _activity_PropertyChanged;
            _core.CoreStateChanged += _core_CoreStateChanged;
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            // Any CoreState not listed below leaves ReconnectStatus as it was.
            switch (_core.CoreState)
            {
                case CoreState.Shutdowned:
                    // Once the core is NotConnected, this unsubscribes and stops tracking further
                    // state changes.
                    _core.CoreStateChanged -= _core_CoreStateChanged;
                    ReconnectStatus = "";
                    break;
                case CoreState.Connected:
                case CoreState.NoDeviceFound:
                    ReconnectStatus = "";
                    break;
                case CoreState.Connecting:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateConnecting;
                    break;
                case CoreState.Disconnecting:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateDisconnecting;
                    break;
                case CoreState.LoadingDevice:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateLoadingDevice;
                    break;
                case CoreState.Uninitialized:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateUninitialized;
                    break;
                case CoreState.ScanningForDevice:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateScanningForDevice;
                    break;
                case CoreState.IdentifyingDevice:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateIdentifyingDevice;
                    break;
                case CoreState.UnloadingDevice:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateUnloadingDevice;
                    break;
            }
        }

        /// <summary>
        /// Any activity change may alter every device field and IsConnected, so all properties are
        /// raised and the reconnect availability is re-checked.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
            ReconnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Being async void, an escaping exception could not be observed by the caller. The final
        /// catch of Exception keeps every failure inside and turns it into status text.
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                // The token cannot be cancelled, so a reconnect runs until it succeeds or throws.
                await _core.ReconnectAsync(System.Threading.CancellationToken.None);
                ReconnectStatus = "";
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorNoDeviceFoundException)
            {
                // Checked before the general ConnectorException catch, so a missing device gets
                // the fixed device-not-found text instead of an exception message.
                ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError,
                                                PRIRONOR.Calralio.Balance.Properties.Text.DeviceCannotBeFound);
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException ex)
            {
                // The connector's own message fills the format argument of ConnectionAttemptError.
                ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError,
                           ex.Message);
            }
            catch (Exception)
            {
                // Any other failure is reported as device not found, and the exception details are
                // discarded.
                ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError,
                                                PRIRONOR.Calralio.Balance.Properties.Text.DeviceCannotBeFound);
            }
        }

        /// <summary>
        /// CanExecute is re-evaluated only when RaiseCanExecuteChanged is called. That happens from
        /// _activity_PropertyChanged, not from core state changes.
        /// </summary>
        private bool CanReconnect()
        {
            return _core.CoreState == CoreState.NoDeviceFound;
        }

        private async void Refresh()
        {
            try
            {
                // Disabling the command while the update runs stops overlapping refreshes; finally
                // always re-enables it, and errors are discarded.
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                // With CancellationToken.None the update cannot be cancelled from here.
                await _activity.UpdateContent(System.Threading.CancellationToken.None);
                // Returning inside try still runs the finally block, so the command is re-enabled
                // on success too.
                return;
            }
            catch (Exception) { return; }
            finally
            {
                _canRefresh = true;
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Read by the Prism command whenever RaiseCanExecuteChanged is called. It is false only
        /// between the start and end of Refresh.
        /// </summary>
        private bool CanRefresh()
        {
            return _canRefresh;
        }

    }
}
