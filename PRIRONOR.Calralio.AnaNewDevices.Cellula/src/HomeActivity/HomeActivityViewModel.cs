/*
 * Presents a connected device's home-screen data to bindings by reading it live from a
 * HomeActivity, mostly through the StatusAndStatistics object that activity exposes. Most getters
 * compute their value on every read, so the UI refreshes only when a change notification is
 * raised. Any activity change is forwarded as a notification for all properties, and core state
 * changes become a short ReconnectStatus text. Three commands drive reconnecting, reloading the
 * device content and opening the service manual. The _canRefresh flag is shared between Refresh
 * and CanRefresh so only one refresh runs at a time.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.HomeActivity
{
    public class HomeActivityViewModel : ObservableObject, IViewModel
    {
        /// <summary>
        /// The same key is passed to IsDocumentAvailable and to OpenDocument, so the availability
        /// check and the open action refer to one document.
        /// </summary>
        private static readonly string ServiceManualDocumentNumber = "ServiceManualDocumentNumber";
        private readonly HomeActivity _activity;
        private readonly ICore _core;
        private readonly IMediaManager _mediaManager;
        public string Name => _activity.Name;

        public DelegateCommand ReconnectCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand OpenServiceManualCommand { get; }

        /// <summary>
        /// Starts empty, so no status text shows until the first core state event or reconnect
        /// attempt.
        /// </summary>
        private string _reconnectStatus = "";

        public string ReconnectStatus
        {
            get => _reconnectStatus;
            // Only a changed value raises PropertyChanged; assigning the same text twice raises
            // nothing the second time.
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
        /// These flags are computed from the activity on each read and reach the UI through the
        /// notifications raised in _activity_PropertyChanged.
        /// </summary>
        public bool IsConnected => _activity.IsConnected;
        public bool IsNotConnected => !_activity.IsConnected;
        public bool IsConnectedAndUpdated => _activity.IsConnected && _activity.IsUpdated;
        public ServiceInterface.IInstrumentInfo InstrumentInfo => _activity.InstrumentInfo;

        /// <summary>
        /// All four status properties read ModelDesignationIsOk through StatusFromBool, so they
        /// always show the same ItemStatus.
        /// </summary>
        public ItemStatus CellulaModelStatus => StatusFromBool(_activity.ModelDesignationIsOk);
        public ItemStatus ResultBatteryHealthStatus => StatusFromBool(_activity.ModelDesignationIsOk);
        public ItemStatus ResultBatteryCapacityStatus => StatusFromBool(_activity.ModelDesignationIsOk);
        public ItemStatus ResultFanCheckStatus => StatusFromBool(_activity.ModelDesignationIsOk);

        /// <summary>
        /// Every Value and Label getter below goes through this property on each read, so they
        /// follow whatever object the activity currently holds.
        /// </summary>
        public StatusAndStatistics SettingsStatusAndStats => _activity.SettingsStatusAndStats;

        /// <summary>
        /// CurrentValue is the text last stored by StatusAndStatistics.InitializeDevice for that
        /// device property.
        /// </summary>
        public string LastServiceDateValue => SettingsStatusAndStats.LastServiceDateProperty.CurrentValue;
        public string NextServiceDateValue => SettingsStatusAndStats.NextServiceDateProperty.CurrentValue;
        public string FreeMemoryAvailableValue => SettingsStatusAndStats.FreeMemoryAvailableProperty.CurrentValue;
        public string TotalMemoryAvailableValue => SettingsStatusAndStats.TotalMemoryAvailableProperty.CurrentValue;
        public string TotalMeasurementsPerformedValue =>
            SettingsStatusAndStats.TotalMeasurementsPerformedProperty.CurrentValue;

        public string TotalWorkingTimeOfBatteryValue =>
            SettingsStatusAndStats.TotalWorkingTimeOfBatteryProperty.CurrentValue;

        public string TotalWorkingTimeOfDeviceValue =>
            SettingsStatusAndStats.TotalWorkingTimeOfDeviceProperty.CurrentValue;

        public string TotalNumberOfFullChargingCyclesValue =>
            SettingsStatusAndStats.TotalNumberOfFullChargingCyclesProperty.CurrentValue;

        public string TotalMeasurementsStoredValue => SettingsStatusAndStats.TotalMeasurementsStoredProperty.CurrentValue;
        public System.Collections.ObjectModel.ObservableCollection<IPlugin> PluginList => _activity.PluginList;

        // Labels

        public string LastServiceDateLabel => SettingsStatusAndStats.LastServiceDateProperty.PropertyName;
        /// <summary>
        /// Labels come from PropertyName, while the matching Value getters above read CurrentValue
        /// of the same property objects.
        /// </summary>
        public string NextServiceDateLabel => SettingsStatusAndStats.NextServiceDateProperty.PropertyName;
        public string TotalMemoryAvailableLabel => SettingsStatusAndStats.TotalMemoryAvailableProperty.PropertyName;
        public string FreeMemoryAvailableLabel => SettingsStatusAndStats.FreeMemoryAvailableProperty.PropertyName;

        public string TotalNumberMeasurementLabel =>
            SettingsStatusAndStats.TotalMeasurementsPerformedProperty.PropertyName;

        public string TotalWorkingTimeOfBatteryLabel =>
            SettingsStatusAndStats.TotalWorkingTimeOfBatteryProperty.PropertyName;

        public string TotalWorkingTimeOfDeviceLabel =>
            SettingsStatusAndStats.TotalWorkingTimeOfDeviceProperty.PropertyName;

        public string TotalNumberOfFullChargingCyclesLabel =>
            SettingsStatusAndStats.TotalNumberOfFullChargingCyclesProperty.PropertyName;

        public string TotalMeasurementStoredLabel => SettingsStatusAndStats.TotalMeasurementsStoredProperty.PropertyName;
        /// <summary>
        /// Shows the value read from the SWPlatformVersion address.
        /// </summary>
        public string FirmwareVersion => SettingsStatusAndStats.SWPlatformVersionProperty.CurrentValue;

        /// <summary>
        /// Queries the media manager on every read rather than caching the answer.
        /// </summary>
        public bool HasServiceManual => _mediaManager.IsDocumentAvailable(ServiceManualDocumentNumber); 

        /// <summary>
        /// Cleared while a refresh is running, so RefreshCommand reports it cannot execute and a
        /// second refresh cannot start on top of the first.
        /// </summary>
        private bool _canRefresh = true;

        public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager)
        {
            // Each dependency is checked before any field is set or any event is subscribed.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            _mediaManager = mediaManager;
            _activity = activity;
            _core = core;
            // OpenServiceManualCommand has no CanExecute delegate, so it stays enabled whatever
            // HasServiceManual returns.
            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);

            // The activity handler stays attached for the view model's lifetime; only the core
            // handler is removed, and only when the core reports Disposed.
            _activity.PropertyChanged += _activity_PropertyChanged;
            _core.CoreStateChanged += _core_CoreStateChanged;
        }

        /// <summary>
        /// Maps each core state to a status text; a state not listed in the switch leaves the
        /// current text unchanged.
        /// </summary>
        void _core_CoreStateChanged(object sender, EventArgs e)
        {
            switch (_core.CoreState)
            {
                case CoreState.Disposed:
                    // Unsubscribes itself, so a disposed core no longer updates this view model.
                    _core.CoreStateChanged -= _core_CoreStateChanged;
                    ReconnectStatus = "";
                    break;
                // Once the device is loaded or connected, the progress message is cleared.
                case CoreState.LoadDeviceFinished:
                case CoreState.Connected:
                    ReconnectStatus = "";
                    break;
                case CoreState.ConnectingStarted:
                    ReconnectStatus = Text.CoreStateConnecting;
                    break;
                case CoreState.DisconnectingStarted:
                    ReconnectStatus = Text.CoreStateDisconnecting;
                    break;
                case CoreState.LoadDeviceStarted:
                    ReconnectStatus = Text.CoreStateLoadingDevice;
                    break;
                case CoreState.Uninitialized:
                    ReconnectStatus = Text.CoreStateUninitialized;
                    break;
                case CoreState.SearchForDevices:
                    ReconnectStatus = Text.CoreStateScanningForDevice;
                    break;
                case CoreState.IdentifyDeviceStarted:
                    ReconnectStatus = Text.CoreStateIdentifyingDevice;
                    break;
                case CoreState.UnloadDeviceStarted:
                    ReconnectStatus = Text.CoreStateUnloadingDevice;
                    break;
            }
        }

        /// <summary>
        /// The handler ignores the property name: every activity change refreshes all bindings and
        /// asks ReconnectCommand to re-query CanReconnect. A core state change alone does not
        /// trigger that re-query.
        /// </summary>
        void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(PluginList));
            ReconnectCommand.RaiseCanExecuteChanged();
        }



        /// <summary>
        /// Async void because DelegateCommand takes an Action. Failures are caught here and shown
        /// as text, so a message such as "Timeout" appears formatted into ConnectionAttemptError.
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                await _activity.ReconnectAsync(System.Threading.CancellationToken.None);
                ReconnectStatus = "";
            }
            catch (Exception ex)
            {
                ReconnectStatus = string.Format(Text.ConnectionAttemptError, ex.Message);
            }
        }

        /// <summary>
        /// Reconnect is offered only while the core is in the Connected state.
        /// </summary>
        private bool CanReconnect()
        {
            return _core.CoreState == CoreState.Connected;
        }
        
        /// <summary>
        /// The flag is cleared and the command re-queried before awaiting. The finally block
        /// re-enables the command whether UpdateContent succeeds or throws, and any exception is
        /// swallowed.
        /// </summary>
        private async void Refresh()
        {
            try
            {
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                await _activity.UpdateContent(System.Threading.CancellationToken.None);
            }
            catch(Exception)
            {
                return;
            }
            finally
            {
                _canRefresh = true;
                RefreshCommand.RaiseCanExecuteChanged();
            }
            return;
        }

        private bool CanRefresh()
        {
            return _canRefresh;
        }

        /// <summary>
        /// null gives Undefined, true gives Ok, and false gives Bad.
        /// </summary>
        private ItemStatus StatusFromBool(bool? status)
        {
            if (status == null)
            {
                return ItemStatus.Undefined;
            }

            return status == true ? ItemStatus.Ok : ItemStatus.Bad;
        }

        private void OpenServiceManual()
        {
            _mediaManager.OpenDocument(ServiceManualDocumentNumber);
        }
    }
}
