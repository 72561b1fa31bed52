/*
 * View model for the home activity. It passes the activity's instrument info, connection and
 * update state, and model status on to the view, and offers reconnect, refresh and service-manual
 * commands. Any property change on the activity re-raises all of this view model's properties, so
 * bindings follow the activity without mapping each property. A separate core-state handler turns
 * each state into status text and detaches itself when the core unloads. Reconnect is allowed only
 * while disconnected, and refresh is disabled while an update is running.
 */
using System;
using System.Threading;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using ServiceInterface;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.HomeActivity
{
    /// <summary>
    /// Balance activity view model
    /// </summary>
    public class HomeActivityViewModel : ObservableObject, IViewModel
    {
        private readonly HomeActivity _activity;
        private readonly ICore _core;
        private IMediaManager _mediaManager;

        /// <summary>
        /// Empty means there is no status to show. It is set for transitional core states and for a
        /// failed reconnect.
        /// </summary>
        private string _reconnectStatus = "";
        /// <summary>
        /// False only while Refresh is running, which stops a second refresh from starting during
        /// an update.
        /// </summary>
        private bool _canRefresh = true;

        /// <summary>
        /// The name for this activity
        /// </summary>
        public string Name => _activity.Name;

        /// <summary>
        /// Gets or sets the reconnect command
        /// </summary>
        public DelegateCommand ReconnectCommand { get; }

        /// <summary>
        /// Gets or sets the refresh command
        /// </summary>
        public DelegateCommand RefreshCommand { get; }

        /// <summary>
        /// Gets or sets the reconnect status
        /// </summary>
        public string ReconnectStatus
        {
            get { return _reconnectStatus; }
            private set
            {
                // Notifies only on a real change, so repeated states such as Connected followed by
                // Disconnected, both of which clear the text, raise nothing the second time.
                if (_reconnectStatus != value)
                {
                    _reconnectStatus = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets if the device is connected or not
        /// </summary>
        public bool IsConnected => _activity.IsConnected;

        /// <summary>
        /// Gets if the device is not connected
        /// </summary>
        public bool IsNotConnected => !_activity.IsConnected;

        /// <summary>
        /// Gets if the device is connected and updated
        /// </summary>
        public bool IsConnectedAndUpdated => _activity.IsConnected && _activity.IsUpdated;

        /// <summary>
        /// Gets the instrument's info
        /// </summary>
        public IInstrumentInfo InstrumentInfo => _activity.InstrumentInfo;

        /// <summary>
        /// Gets the instrument serial number status
        /// </summary>
        public ItemStatus BalanceModelStatus => StatusFromBool(_activity.ModelDesignationIsOk);

        /// <summary>
        /// Gets the command to open a device related service manual
        /// </summary>
        public DelegateCommand OpenServiceManualCommand { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager)
        {
            if (activity == null) throw new ArgumentNullException(nameof(activity));
            if (core == null) throw new ArgumentNullException(nameof(core));
            if (mediaManager == null) throw new ArgumentNullException(nameof(mediaManager));

            _mediaManager = mediaManager;

            _activity = activity;
            _core = core;
            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
            // These two handlers are the view model's only update sources: activity changes
            // refresh all bindings, and core-state changes drive ReconnectStatus.
            _activity.PropertyChanged += _activity_PropertyChanged;
            _core.CoreStateChanged += _core_CoreStateChanged;
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            // For example, ScanningForDevice shows the scanning text, while Connected and
            // Disconnected clear it; any value not listed leaves the text unchanged.
            switch (_core.CoreState)
            {
                case CoreState.Uninitialized:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateUninitialized;
                    break;
                case CoreState.Unloaded:
                    // Detaching on Unloaded means later core-state changes no longer update
                    // ReconnectStatus for this instance.
                    _core.CoreStateChanged -= _core_CoreStateChanged;
                    ReconnectStatus = "";
                    break;
                case CoreState.ScanningForDevice:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateScanningForDevice;
                    break;
                case CoreState.IdentifyingDevice:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateIdentifyingDevice;
                    break;
                case CoreState.LoadingDevice:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateLoadingDevice;
                    break;
                case CoreState.UnloadingDevice:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateUnloadingDevice;
                    break;
                case CoreState.Disconnecting:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateDisconnecting;
                    break;
                case CoreState.Disconnected:
                    ReconnectStatus = "";
                    break;
                case CoreState.Connecting:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateConnecting;
                    break;
                case CoreState.Connected:
                    ReconnectStatus = "";
                    break;
            }
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Name is raised again separately after the all-properties notification.
            RaiseAllPropertiesChanged();
            RaisePropertyChanged(nameof(Name));
            // CanReconnect depends on the core state, so the command is re-queried whenever the
            // activity notifies, such as on its IsConnected notification after each state change.
            ReconnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// In this async void command body, failures are caught and shown in ReconnectStatus as
        /// ConnectionAttemptError formatted with the exception message; success clears the status.
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                await _activity.ReconnectAsync(CancellationToken.None);
                ReconnectStatus = "";
            }
            catch (Exception ex)
            {
                ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError, ex.Message);
            }
        }

        private bool CanReconnect()
        {
            // Reconnect is enabled only in the Disconnected state; during Connecting or
            // Disconnecting, for example, the command stays disabled.
            return _core.CoreState == CoreState.Disconnected;
        }

        private async void Refresh()
        {
            try
            {
                // The command is disabled before the await and re-enabled in finally, so it
                // becomes usable again even when UpdateContent throws. That exception is
                // discarded.
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                // No cancellation token is passed, so once a refresh starts it runs to the end.
                await _activity.UpdateContent(CancellationToken.None);
            }
            catch (Exception) { }
            finally
            {
                _canRefresh = true;
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanRefresh()
        {
            return _canRefresh;
        }

        private ItemStatus StatusFromBool(bool? status)
        {
            // Same mapping as HomeActivity.StatusFromBool, but to ItemStatus, with null giving
            // NotAvailable.
            if (status == null) return ItemStatus.NotAvailable;
            return status == true ? ItemStatus.Pass : ItemStatus.Fail;
        }

        private void OpenServiceManual()
        {
            // Opens the document stored under this key; HasServiceManual checks the same key.
            _mediaManager.OpenDocument("DirectServiceManualNumber");
        }

        /// <summary>
        /// Asks the media manager on every read rather than caching the answer.
        /// </summary>
        public bool HasServiceManual => _mediaManager.IsDocumentAvailable("DirectServiceManualNumber");
    }
}
