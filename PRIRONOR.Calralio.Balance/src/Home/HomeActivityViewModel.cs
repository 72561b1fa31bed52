/*
 * Exposes the home activity's balance data to a view and drives its reconnect and refresh
 * commands. Most properties read straight through to the activity or its BalanceState. Any
 * property change on the activity raises every property again and rechecks the reconnect command,
 * so bindings pick up new values. Core state changes are turned into a localized status text, and
 * reconnect is enabled only while the core is disconnected. Refresh disables itself while an
 * update runs and enables itself again afterwards, whatever the outcome.
 */
using System;
using Prism.Commands;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Home
{
    public class HomeActivityViewModel : ObservableObject, IViewModel
    {
        /// <summary>
        /// Empty means no connection step is in progress or the last attempt succeeded.
        /// </summary>
        private string _reconnectStatus = "";
        /// <summary>
        /// Cleared while a refresh runs, so the command cannot start a second update at the same
        /// time.
        /// </summary>
        private bool _canRefresh = true;
        private string _defaultOptions;

        private readonly HomeActivity _activity;
        private readonly ICore _core;

       public string Name
       {
           get { return _activity.Name; }
       }

        public DelegateCommand ReconnectCommand { get; }
        public DelegateCommand RefreshCommand { get; }

        public string ReconnectStatus
        {
            get { return _reconnectStatus; }
            private set
            {
                if (_reconnectStatus != value)
                {
                    _reconnectStatus = value;
                    RaisePropertyChanged(nameof(ReconnectStatus));
                }
            }
        }

        /// <summary>
        /// Exactly one of the three connection flags is true: not connected, connected but not
        /// updated, or connected and updated.
        /// </summary>
        public bool IsConnectedAndUpdated
        {
            get { return _activity.IsConnected && _activity.IsUpdated; }
        }

        public bool IsNotConnected
        {
            get { return !_activity.IsConnected; }
        }

        public bool IsNotUpdated
        {
            get { return _activity.IsConnected && !_activity.IsUpdated; }
        }

        public bool IsApprovedMode
        {
            get { return _activity.BalanceState.IsApprovedMode; }
        }

        public bool IsNotApprovedMode
        {
            get { return !IsApprovedMode; }
        }

        public DateTime? LastServiceDate
        {
            get { return _activity.BalanceState.LastServiceDate; }
        }

        public DateTime? NextServiceDate
        {
            get { return _activity.BalanceState.NextServiceDate; }
        }

        public string ServiceTechnicianName
        {
            get { return _activity.BalanceState.ServiceTechnicianName; }
        }

        public string ServiceProviderAddress
        {
            // Puts a newline after each address line, so lines A and B give "A\nB\n". An empty
            // list gives an empty string, and a missing state or address gives null.
            get { return _activity.BalanceState?.ServiceProviderAddress?.Aggregate("", (current, line) => current + line + "\n"); }
        }

        public BalanceMode BalanceMode
        {
            get { return _activity.BalanceState.BalanceMode; }
        }

        public string BalanceModel
        {
            get { return _activity.BalanceState.ModelDesignation; }
        }

        public ItemStatus BalanceModelStatus
        {
            // A null check result shows as Unknown, true as Ok and false as Failed.
            get { return this.StatusFromBool(this._activity.BalanceState.ModelDesignationIsOk); }
        }

        public string SerialNumber
        {
            get { return _activity.BalanceState.SerialNumber; }
        }

        public ItemStatus SerialNumberStatus
        {
            get { return this.StatusFromBool(this._activity.BalanceState.SerialNumberIsOk); }
        }

        public string CellId
        {
            get { return _activity.BalanceState.CellId; }
        }

        public ItemStatus CellIdStatus
        {
            get { return this.StatusFromBool(this._activity.BalanceState.CellIdIsOk); }
        }

        public Tuple<string, string>[] SoftwareVersionList
        {
            get { return _activity.BalanceState.SoftwareVersionList; }
        }

        public string FamilyCluster
        {
            // Null when there is no production info.
            get { return _activity.BalanceState.ProductionInfo?.FamiliyCluster; }
        }

        public DateTime? ProductionDate
        {
            get { return _activity.BalanceState.ProductionInfo?.ProductionDate; }
        }

        public string MainPcbId
        {
            get { return _activity.BalanceState.MainPcbId; }
        }

        public Unit DefinitionUnit
        {
            get { return _activity.BalanceState.DefinitionUnit; }
        }

        public string DefaultOptions
        {
            get { return this._defaultOptions; }
            // The setter raises a notification on every assignment, even when the value is
            // unchanged.
            set { this._defaultOptions = value; this.RaisePropertyChanged(nameof(this.DefaultOptions)); }
        }

        public Weight StandardCalibrationWeight
        {
            get { return this._activity.BalanceState.StandardCalibrationWeight; }
        }

        /// <summary>
        /// Maps a nullable check result to a status. Once null is handled, only true and false
        /// remain, so the default case means false.
        /// </summary>
        protected ItemStatus StatusFromBool(bool? status)
        {
            if (!status.HasValue)
            {
                return ItemStatus.Unknown;
            }
            switch (status)
            {
                case true:
                    return ItemStatus.Ok;
                default:
                    return ItemStatus.Failed;
            }
        }

        /// <summary>
        /// NotReadable and NotApplicable share one text. Any value outside the four listed states
        /// throws.
        /// </summary>
        protected string AdjustmentStateToString(AdjustmentState adjustmentState)
        {
            switch (adjustmentState)
            {
                case AdjustmentState.NotReadable:
                case AdjustmentState.NotApplicable:
                    return PRIRONOR.Calralio.Balance.Properties.Text.NotReadable;
                case AdjustmentState.Adjusted:
                    return PRIRONOR.Calralio.Balance.Properties.Text.Adjusted;
                case AdjustmentState.NotAdjusted:
                    return PRIRONOR.Calralio.Balance.Properties.Text.NotAdjusted;
                default:
                    throw new ArgumentOutOfRangeException(nameof(adjustmentState), adjustmentState, null);
            }
        }

        /// <summary>
        /// Groups the states the same way as AdjustmentStateToString, so the status and the text
        /// always agree.
        /// </summary>
        protected ItemStatus AdjustmentStateToItemStatus(AdjustmentState adjustmentState)
        {
            switch (adjustmentState)
            {
                case AdjustmentState.NotReadable:
                case AdjustmentState.NotApplicable:
                    return ItemStatus.Unknown;
                case AdjustmentState.Adjusted:
                    return ItemStatus.Ok;
                case AdjustmentState.NotAdjusted:
                    return ItemStatus.Failed;
                default:
                    throw new ArgumentOutOfRangeException(nameof(adjustmentState), adjustmentState, null);
            }
        }

        public HomeActivityViewModel(HomeActivity activity, ICore core)
        {
            if (activity == null)
                throw new ArgumentNullException(nameof(activity));
            if (core == null)
                throw new ArgumentNullException(nameof(core));

            _activity = activity;
            _core = core;

            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);

            // The core subscription is removed only when the core reports Shutdowned.
            _activity.PropertyChanged += _activity_PropertyChanged;
            _core.CoreStateChanged += _core_CoreStateChanged;

            // The initial options text is the localized Default label followed by a semicolon, for
            // example "Default;".
            this.DefaultOptions = PRIRONOR.Calralio.Properties.Text.Default + ";";
        }

        void _core_CoreStateChanged(object sender, EventArgs e)
        {
            // A core state with no case here leaves ReconnectStatus unchanged.
            switch (_core.CoreState)
            {
                case CoreState.Shutdowned:
                    // On shutdown the handler detaches itself, so later core state changes no
                    // longer reach this view model.
                    _core.CoreStateChanged -= _core_CoreStateChanged;
                    ReconnectStatus = "";
                    break;
                case CoreState.Connected:
                case CoreState.Disconnected:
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

        void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
            // CanReconnect depends on the core state. The activity raises IsConnected on each core
            // state change, so the command is rechecked through this path.
            ReconnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// An async void command handler, so every failure becomes ReconnectStatus text instead of
        /// propagating. A no-device failure and any failure from outside the connector both show
        /// the device-not-found text, while other connector failures show their own message.
        /// </summary>
        async void Reconnect()
        {
            try
            {
                await _core.ReconnectAsync(CancellationToken.None);
                // Cleared on success, which overwrites any progress text the core state handler
                // set during the attempt.
                ReconnectStatus = "";
            }
            catch (ConnectorNoDeviceFoundException)
            {
                ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError, Properties.Text.DeviceCannotBeFound);
            }
            catch (ConnectorException error)
            {
                ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError, error.Message);
            }
            catch (Exception)
            {
                ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError, Properties.Text.DeviceCannotBeFound);
            }
        }

        bool CanReconnect()
        {
            return _core.CoreState == CoreState.Disconnected;
        }

        async void Refresh()
        {
            try
            {
                // The command is disabled before the await, so a second click during the update is
                // refused. The finally block enables it again even after a failure, and errors
                // from the update are dropped here.
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                await _activity.UpdateContent(CancellationToken.None);
            }
            catch (Exception)
            {
            }
            finally
            {
                _canRefresh = true;
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        bool CanRefresh()
        {
            return _canRefresh;
        }
    }
}
