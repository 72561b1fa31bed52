/*
 * Turns the home activity and its AxMxUmx balance state into display values for the home screen
 * and runs two user commands. Nearly every property reads through _activity on each get instead of
 * caching, so one PropertyChanged from the activity is relayed as a refresh of all properties.
 * Boolean checks map to ItemStatus through StatusFromBool, and adjustment states map through
 * paired text and status switches. InstrumentStatus and AdjustmentStatus each fold four statuses
 * into one. Core state changes and reconnect attempts both write ReconnectStatus, while Refresh
 * disables its own command until the activity's content update ends.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.HomeScreen
{
    /// <summary>
    /// Exposes balance state as bindable strings and ItemStatus values and drives the reconnect and
    /// refresh commands.
    /// </summary>
    public class HomeActivityViewModel : ObservableObject, IViewModel
    {
        /// <summary>
        /// Source of nearly every displayed value, and the sender of the PropertyChanged events
        /// that trigger the full refresh.
        /// </summary>
        private readonly HomeActivity _activity;
        /// <summary>
        /// Supplies CoreState for CanReconnect and for the status text, and performs
        /// ReconnectAsync.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// Empty until a core state change or a reconnect attempt sets it.
        /// </summary>
        private string _reconnectStatus = "";
        /// <summary>
        /// Backing flag for CanRefresh; it is false only while a Refresh is awaiting UpdateContent.
        /// </summary>
        private bool _canRefresh = true;

        /// <summary>
        /// Not raised on its own, but covered by the all-properties refresh when the activity
        /// changes.
        /// </summary>
        public string Name
        {
            get { return _activity.Name; }
        }

        public DelegateCommand ReconnectCommand { get; }

        public DelegateCommand RefreshCommand { get; }

        public string ReconnectStatus
        {
            get { return _reconnectStatus; }
            // Only core state handling and Reconnect write the status. The equality check skips
            // PropertyChanged when the same text is set again.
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
        /// IsConnectedAndUpdated, IsNotConnected and IsNotUpdated are mutually exclusive, so the
        /// view shows exactly one of them.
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
            // Example: connected but not updated gives IsNotUpdated true and the other two false.
            // Disconnected gives IsNotConnected true whatever IsUpdated is.
            get { return _activity.IsConnected && !_activity.IsUpdated; }
        }

        public BalanceMode BalanceMode
        {
            // There is no ?. here, so this getter and the identity getters below need
            // AxMxUmxBalanceState to be set whenever they are read.
            get { return _activity.AxMxUmxBalanceState.BalanceMode; }
        }

        public string SwVersion
        {
            get { return _activity.AxMxUmxBalanceState.SwVersion; }
        }

        public string Tdnr
        {
            // Null until the Tdnr has been read, which the view shows as empty.
            get { return _activity.AxMxUmxBalanceState.Tdnr?.ToString(); }
        }

        public ItemStatus TdnrStatus
        {
            get { return StatusFromBool(_activity.AxMxUmxBalanceState.TdnrIsValid); }
        }

        public string SrNumber
        {
            get { return _activity.AxMxUmxBalanceState.SrNumber; }
        }

        public ItemStatus SrNumberStatus
        {
            get { return StatusFromBool(_activity.AxMxUmxBalanceState.SerialNumberIsOk); }
        }

        public string InstrumentType
        {
            get { return _activity.AxMxUmxBalanceState.ModelDesignation; }
        }

        public ItemStatus BalanceModelStatus
        {
            get { return StatusFromBool(_activity.AxMxUmxBalanceState.ModelDesignationIsOk); }
        }

        public string CellId
        {
            get { return _activity.AxMxUmxBalanceState.CellId; }
        }

        public ItemStatus CellIdStatus
        {
            get { return StatusFromBool(_activity.AxMxUmxBalanceState.CellIdIsOk); }
        }

        public Unit DefinitionUnit
        {
            get { return _activity.AxMxUmxBalanceState.DefinitionUnit; }
        }

        public Weight StandardCalibrationWeight
        {
            get { return _activity.AxMxUmxBalanceState.StandardCalibrationWeight; }
        }

        /// <summary>
        /// When ProductionInfo is missing, FamilyCluster and ProductionDate return null instead of
        /// throwing.
        /// </summary>
        public string FamilyCluster { get { return _activity.AxMxUmxBalanceState.ProductionInfo?.FamiliyCluster; } }
        public DateTime? ProductionDate { get { return _activity.AxMxUmxBalanceState.ProductionInfo?.ProductionDate; } }
        public string MainPcbId { get { return _activity.AxMxUmxBalanceState.MainPcbId; } }

        /// <summary>
        /// Each adjustment pair yields null text and NotApplicable status while AdjustmentInfo has
        /// not been read.
        /// </summary>
        public string ProductionLinearization { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.AxMxUmxBalanceState.AdjustmentInfo.ProductionLinearization); } }
        /// <summary>
        /// Tests the same AdjustmentInfo and maps the same AdjustmentState as the text property
        /// above, so text and status stay consistent; for example, NotAdjusted gives the
        /// not-adjusted text with NotOk.
        /// </summary>
        public ItemStatus ProductionLinearizationStatus { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? ItemStatus.NotApplicable : AdjustmentStateToItemStatus(_activity.AxMxUmxBalanceState.AdjustmentInfo.ProductionLinearization); } }

        /// <summary>
        /// True also when AdjustmentInfo is null, because null compared with NotPresent is unequal.
        /// </summary>
        public bool HasStandardAdjustment { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo?.StandardCalibration != AdjustmentState.NotPresent; } }
        /// <summary>
        /// When StandardCalibration is NotPresent, HasStandardAdjustment is false and this still
        /// returns the not-readable text with NotApplicable status.
        /// </summary>
        public string StandardCalibration { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.AxMxUmxBalanceState.AdjustmentInfo.StandardCalibration); } }
        public ItemStatus StandardCalibrationStatus { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? ItemStatus.NotApplicable : AdjustmentStateToItemStatus(_activity.AxMxUmxBalanceState.AdjustmentInfo.StandardCalibration); } }

        public string ProductionCalibration { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.AxMxUmxBalanceState.AdjustmentInfo.ProductionCalibration); } }
        public ItemStatus ProductionCalibrationStatus { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? ItemStatus.NotApplicable : AdjustmentStateToItemStatus(_activity.AxMxUmxBalanceState.AdjustmentInfo.ProductionCalibration); } }

        public string UserLinearization { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.AxMxUmxBalanceState.AdjustmentInfo.UserLinearization); } }
        public ItemStatus UserLinearizationStatus { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? ItemStatus.NotApplicable : AdjustmentStateToItemStatus(_activity.AxMxUmxBalanceState.AdjustmentInfo.UserLinearization); } }

        public string UserCalibration { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? null : AdjustmentStateToString(_activity.AxMxUmxBalanceState.AdjustmentInfo.UserCalibration); } }
        public ItemStatus UserCalibrationStatus { get { return _activity.AxMxUmxBalanceState?.AdjustmentInfo == null ? ItemStatus.NotApplicable : AdjustmentStateToItemStatus(_activity.AxMxUmxBalanceState.AdjustmentInfo.UserCalibration); } }

        public WeighingSetting WeighingSetting
        {
            // Returns null when AxMxUmxBalanceState itself is null.
            get { return _activity.AxMxUmxBalanceState?.WeighingSetting; }
        }

        #region Helper methods

        /// <summary>
        /// Null means the check could not be made and maps to NotApplicable rather than NotOk.
        /// </summary>
        protected ItemStatus StatusFromBool(bool? status)
        {
            // Example: TdnrIsValid false gives NotOk, null gives NotApplicable and true gives Ok.
            if (status == null)
            {
                return ItemStatus.NotApplicable;
            }
            else if(status == true)
            {
                return ItemStatus.Ok;
            }
            else
            {
                return ItemStatus.NotOk;
            }
        }

        /// <summary>
        /// Produces the localized display text from the balance resources. It pairs with
        /// AdjustmentStateToItemStatus, which must cover the same cases.
        /// </summary>
        protected string AdjustmentStateToString(AdjustmentState adjustmentState)
        {
            switch (adjustmentState)
            {
                // NotKnown and NotPresent share the same text; only the status distinguishes
                // neither.
                case AdjustmentState.NotKnown:
                    return PRIRONOR.Calralio.Balance.Properties.Text.NotReadable;
                case AdjustmentState.Adjusted:
                    return PRIRONOR.Calralio.Balance.Properties.Text.Adjusted;
                case AdjustmentState.NotAdjusted:
                    return PRIRONOR.Calralio.Balance.Properties.Text.NotAdjusted;
                case AdjustmentState.NotPresent:
                    return PRIRONOR.Calralio.Balance.Properties.Text.NotReadable;
                default:
                    // A newly added AdjustmentState value throws here and in
                    // AdjustmentStateToItemStatus until both switches handle it.
                    throw new ArgumentOutOfRangeException(nameof(adjustmentState), adjustmentState, null);
            }
        }

        /// <summary>
        /// NotKnown and NotPresent both become NotApplicable, so they count as unknown in
        /// AdjustmentStatus and can never make it NotOk.
        /// </summary>
        protected ItemStatus AdjustmentStateToItemStatus(AdjustmentState adjustmentState)
        {
            switch (adjustmentState)
            {
                case AdjustmentState.NotKnown:
                    return ItemStatus.NotApplicable;
                case AdjustmentState.Adjusted:
                    return ItemStatus.Ok;
                case AdjustmentState.NotAdjusted:
                    return ItemStatus.NotOk;
                case AdjustmentState.NotPresent:
                    return ItemStatus.NotApplicable;
                default:
                    throw new ArgumentOutOfRangeException(nameof(adjustmentState), adjustmentState, null);
            }
        }

        public ItemStatus InstrumentStatus
        {
            get
            {
                // Any failing identity check makes the whole instrument NotOk; NotApplicable only
                // when all four are unknown, otherwise Ok. Example: model Ok, the rest
                // NotApplicable gives Ok.
                if (BalanceModelStatus == ItemStatus.NotOk || TdnrStatus == ItemStatus.NotOk || SrNumberStatus == ItemStatus.NotOk || CellIdStatus == ItemStatus.NotOk)
                    return ItemStatus.NotOk;
                // Reached only when no check is NotOk, so each remaining status is Ok or
                // NotApplicable.
                if (BalanceModelStatus == ItemStatus.NotApplicable && TdnrStatus == ItemStatus.NotApplicable && SrNumberStatus == ItemStatus.NotApplicable && CellIdStatus == ItemStatus.NotApplicable)
                    return ItemStatus.NotApplicable;
                else
                    return ItemStatus.Ok;
            }
        }

        public ItemStatus AdjustmentStatus
        {
            get
            {
                // Same rule as InstrumentStatus over four adjustment statuses; user linearization
                // is not part of this summary.
                if (ProductionLinearizationStatus == ItemStatus.NotOk || StandardCalibrationStatus == ItemStatus.NotOk || ProductionCalibrationStatus == ItemStatus.NotOk || UserCalibrationStatus == ItemStatus.NotOk)
                    return ItemStatus.NotOk;
                // Example: StandardCalibration Adjusted with the other three NotKnown or
                // NotPresent gives Ok. A null AdjustmentInfo makes all four NotApplicable, which
                // gives NotApplicable.
                if (ProductionLinearizationStatus == ItemStatus.NotApplicable && StandardCalibrationStatus == ItemStatus.NotApplicable && ProductionCalibrationStatus == ItemStatus.NotApplicable && UserCalibrationStatus == ItemStatus.NotApplicable)
                    return ItemStatus.NotApplicable;
                else
                    return ItemStatus.Ok;
            }
        }

        #endregion

        /// <summary>
        /// Both dependencies are checked before anything is wired, so a failed construction
        /// attaches no handler.
        /// </summary>
        public HomeActivityViewModel(HomeActivity activity, ICore core)
        {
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

            // Prism re-queries CanReconnect and CanRefresh only when RaiseCanExecuteChanged is
            // called, which happens in the activity handler and in Refresh.
            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);

            // This handler is never removed here, so the activity keeps this view model reachable
            // for as long as the activity lives.
            _activity.PropertyChanged += _activity_PropertyChanged;
            // Subscribed for the view model's lifetime and removed only on Disconnected, so later
            // state changes no longer update the status text.
            _core.CoreStateChanged += _core_CoreStateChanged;
        }

        /// <summary>
        /// Maps each core state to a progress message shown on the home screen.
        /// </summary>
        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            switch (_core.CoreState)
            {
                // On shutdown the handler unsubscribes itself, so no later core state change
                // reaches this view model.
                case CoreState.Shutdowned:
                    _core.CoreStateChanged -= _core_CoreStateChanged;
                    ReconnectStatus = "";
                    break;
                // Both online states clear any earlier text, including the error message from a
                // failed reconnect.
                case CoreState.Online:
                case CoreState.OnlineOnCalibrationInterrupt:
                    ReconnectStatus = "";
                    break;
                // States with no matching case leave the previous status text in place.
                case CoreState.Connecting:
                    ReconnectStatus = Text.CoreStateConnecting;
                    break;
                case CoreState.Disconnecting:
                    ReconnectStatus = Text.CoreStateDisconnecting;
                    break;
                case CoreState.LoadingDevice:
                    ReconnectStatus = Text.CoreStateLoadingDevice;
                    break;
                case CoreState.Uninitialized:
                    ReconnectStatus = Text.CoreStateUninitialized;
                    break;
                case CoreState.DeviceScanning:
                    ReconnectStatus = Text.CoreStateScanningForDevice;
                    break;
                case CoreState.DeviceIdentificating:
                    ReconnectStatus = Text.CoreStateIdentifyingDevice;
                    break;
                case CoreState.Unloading:
                    ReconnectStatus = Text.CoreStateUnloadingDevice;
                    break;
            }
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any activity property change refreshes every binding, since most properties here
            // derive from activity state.
            RaiseAllPropertiesChanged();
            // CanReconnect depends on core state, which the activity signals through IsConnected
            // changes.
            ReconnectCommand.RaiseCanExecuteChanged();
        }

        private async void Reconnect()
        {
            try
            {
                // async void command handler: every exception is turned into status text so none
                // escapes.
                await _core.ReconnectAsync(System.Threading.CancellationToken.None);
                ReconnectStatus = "";
            }
            catch (ConnectorNoDeviceFoundException)
            {
                // A missing device shows the fixed not-found text instead of an exception message.
                ReconnectStatus = String.Format(Text.ConnectionAttemptError, PRIRONOR.Calralio.Balance.Properties.Text.DeviceCannotBeFound);
            }
            catch (ConnectorException ex)
            {
                // Other connector failures show their own message inside the same error format.
                ReconnectStatus = String.Format(Text.ConnectionAttemptError, ex.Message);
            }
            catch (Exception)
            {
                // Any other exception is also reported as device not found, so the user never sees
                // a raw exception message.
                ReconnectStatus = String.Format(Text.ConnectionAttemptError, PRIRONOR.Calralio.Balance.Properties.Text.DeviceCannotBeFound);
            }
        }

        /// <summary>
        /// Re-evaluated only when the activity raises PropertyChanged, not directly on core state
        /// changes.
        /// </summary>
        private bool CanReconnect()
        {
            // Reconnect is offered only after a calibration interrupt.
            return _core.CoreState == CoreState.OnlineOnCalibrationInterrupt;
        }

        private async void Refresh()
        {
            try
            {
                // Disabling the command during the update keeps overlapping refreshes from
                // starting; finally re-enables it even on failure.
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                // A failure here is caught without setting any status text, so a failed refresh
                // shows no error on this screen.
                await _activity.UpdateContent(System.Threading.CancellationToken.None);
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

        /// <summary>
        /// Example: while UpdateContent is awaited this returns false, so a second tap does nothing
        /// until finally runs.
        /// </summary>
        private bool CanRefresh()
        {
            return _canRefresh;
        }
    }
}
