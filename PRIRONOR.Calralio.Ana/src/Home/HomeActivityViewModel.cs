/*
 * Presents a HomeActivity and the core's connection state to a bound view. Most read-only
 * properties forward to the activity and its Device, and each PropertyChanged from the activity
 * re-announces every property and re-checks whether Reconnect is allowed. Core state changes
 * become a localized ReconnectStatus text until the core reaches Initialized, when the handler
 * unsubscribes. Reconnect and Refresh run asynchronously and swallow their exceptions, and Refresh
 * disables its own command while it runs. The five document commands pass keys to the media
 * manager, which checks for and opens each document.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using PRIRONOR.Lance.Platform.Services;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Connector;
using Prism.Commands;

namespace PRIRONOR.Calralio.Ana.Home {
    public class HomeActivityViewModel : ObservableObject, IViewModel {
        private readonly HomeActivity _activity;
        private readonly ICore _core;

        protected ICore Core {
            get { return _core; }
        }

        public string Name {
            get { return _activity.Name; }
        }

        public DelegateCommand ReconnectCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        /// <summary>
        /// For any pair of IsConnected and IsUpdated values, exactly one of this, IsNotConnected
        /// and IsNotUpdated is true, so the view shows a single state: connected and updated, not
        /// connected, or connected but not updated.
        /// </summary>
        public bool IsConnectedAndUpdated {
            get {
                return _activity.IsConnected && _activity.IsUpdated;
            }
        }

        public bool IsNotConnected {
            get {
                return ! _activity.IsConnected;
            }
        }

        public bool IsNotUpdated {
            get {
                return _activity.IsConnected && ! _activity.IsUpdated;
            }
        }

        public string ServiceTechnicianName {
            get {
                return _activity.ServiceTechnician;
            }
        }

        public string BalanceModel {
            get {
                return _activity.Device.BalanceModel;
            }
        }

        public string SerialNumber {
            get {
                return _activity.Device.SerialNumber;
            }
        }

        public string InstrumentType {
            get {
                return _activity.Device.InstrumentInfo.instrumentType;
            }
        }

        public string InstrumentInterface {
            get {
                return _activity.Device.InstrumentInfo?.instrumentInterface;
            }
        }

        public string InstrumentFamily {
            get {
                return _activity.Device.InstrumentInfo?.instrumentFamily;
            }
        }

        /// <summary>
        /// An empty modules array gives false.
        /// </summary>
        public bool HasModules {
            get {
                return _activity.Device.InstrumentInfo.modules.Length > 0;
            }
        }

        public System.Collections.Generic.List <PRIRONOR.Lance.Platform.Services.ModuleInfo> ModuleInfoList {
            get {
                // Builds a new list from the modules array on every read, and returns null when
                // InstrumentInfo or its modules array is null.
                var resultado = _activity.Device.InstrumentInfo;

                return resultado?.modules?.ToList();
            }
        }

        /// <summary>
        /// Starts empty, so no status text shows until the core reports a state that has its own
        /// message.
        /// </summary>
        private string _reconnectStatus = "";
        public string ReconnectStatus {
            get {
                return _reconnectStatus;
            }
            private set {
                // Notifies only on an actual change, so repeated core events with the same text
                // cause no extra view updates.
                if (_reconnectStatus != value) {
                    _reconnectStatus = value;
                    RaisePropertyChanged("ReconnectStatus");
                }
            }
        }

        private string _defaultOptions;

        /// <summary>
        /// Backs CanRefresh. It is cleared while an update runs, so a control bound to
        /// RefreshCommand is disabled until the update ends.
        /// </summary>
        private bool _canRefresh = true;

        /// <summary>
        /// Unlike ReconnectStatus, this raises its notification on every set, even when the value
        /// is unchanged.
        /// </summary>
        public string DefaultOptions
        {
            get => _defaultOptions;
            set
            {
                _defaultOptions = value;
                RaisePropertyChanged("DefaultOptions");
            }
        }

        /// <summary>
        /// These five strings are document keys handed to the media manager. Each one feeds both
        /// the HasOpenDocument and OpenDocumentCommand of the same number, so setting one retargets
        /// both of them.
        /// </summary>
        public string DocumentNumber1 { get; set; } = "ServiceManualDocumentNumber";
        public string DocumentNumber2 { get; set; } = "PreventiveMaintenanceSOPDocumentNumber";
        public string DocumentNumber3 { get; set; } = "PreventiveMaintenanceChecklistDocumentNumber";
        public string DocumentNumber4 { get; set; } = "ClarificationCertificationSOPDocumentNumber";
        public string DocumentNumber5 { get; set; } = "ClarificationCertificationDocumentNumber";

        protected readonly IMediaManager MediaManager;

        /// <summary>
        /// Checks activity and core first. Checks mediaManager only after the event subscriptions
        /// and DefaultOptions are set.
        /// </summary>
        public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager) {
            if (activity == null) {
                throw new ArgumentNullException("activity");
            }

            if (core == null) {
                throw new ArgumentNullException("core");
            }

            _activity = activity;
            _core = core;

            // CanReconnect is re-queried only when RaiseCanExecuteChanged is called, which happens
            // in _activity_PropertyChanged and not on core state changes.
            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);

            _activity.PropertyChanged += _activity_PropertyChanged;
            _core.CoreStateChanged += _core_CoreStateChanged;

            DefaultOptions = Text.Default + ";";

            if (mediaManager == null) throw new ArgumentNullException(nameof(mediaManager));

            MediaManager = mediaManager;
            OpenDocumentCommand1 = new DelegateCommand(OpenDocument1); 
            OpenDocumentCommand2 = new DelegateCommand(OpenDocument2);
            OpenDocumentCommand3 = new DelegateCommand(OpenDocument3);
            OpenDocumentCommand4 = new DelegateCommand(OpenDocument4);
            OpenDocumentCommand5 = new DelegateCommand(OpenDocument5);
        }

        /// <summary>
        /// Transitional states show their localized message, and Connected and Disconnected clear
        /// it. A state not listed in the switch leaves the text unchanged.
        /// </summary>
        private void _core_CoreStateChanged(object sender, System.EventArgs e)
        {
            switch (_core.CoreState) {
                case CoreState.Initialized:
                    // After Initialized, later core state changes no longer update
                    // ReconnectStatus. CanReconnect still reads CoreState directly.
                    _core.CoreStateChanged -= _core_CoreStateChanged;
                    ReconnectStatus = "";
                    break;

                case CoreState.Connected:
                case CoreState.Disconnected:
                    ReconnectStatus = "";
                    break;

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

                case CoreState.ScanningForDevice:
                    ReconnectStatus = Text.CoreStateScanningForDevice;
                    break;

                case CoreState.IdentifyingDevice:
                    ReconnectStatus = Text.CoreStateIdentifyingDevice;
                    break;

                case CoreState.UnloadingDevice:
                    ReconnectStatus = Text.CoreStateUnloadingDevice;
                    break;
            }
        }

        /// <summary>
        /// Every property is re-announced at once because nearly all of them are computed from the
        /// activity and raise no notification of their own.
        /// </summary>
        void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            RaiseAllPropertiesChanged();
            ReconnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The catch blocks swallow every exception, so none escapes the async void method. On
        /// failure the status is not cleared here and keeps whatever the state handler last set.
        /// </summary>
        private async void Reconnect() {
            try {
                await _core.ReconnectAsync(CancellationToken.None);

                ReconnectStatus = "";
            }
            catch (ConnectorNoDeviceFoundException) {
            }
            catch (ConnectorException) {
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Reconnect is enabled only in Disconnected, and disabled during Connecting or any other
        /// transitional state.
        /// </summary>
        private bool CanReconnect() {
            return _core.CoreState == CoreState.Disconnected;
        }

        private async void Refresh() {
            try {
                // The flag is cleared and the command notified before the await. The finally block
                // restores both, so the command re-enables whether UpdateContent completes or
                // throws.
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                await _activity.UpdateContent(CancellationToken.None);
            } catch (Exception) {
            } finally {
                _canRefresh = true;
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanRefresh() {
            return _canRefresh;
        }

        #region STC-932: Add document buttons

        public DelegateCommand OpenDocumentCommand1 { get; }
        public DelegateCommand OpenDocumentCommand2 { get; }
        public DelegateCommand OpenDocumentCommand3 { get; }
        public DelegateCommand OpenDocumentCommand4 { get; }
        public DelegateCommand OpenDocumentCommand5 { get; }

        /// <summary>
        /// Each flag asks the media manager on every read and raises no change of its own. A view
        /// sees a new value only when properties are re-announced after an activity change.
        /// </summary>
        public virtual bool HasOpenDocument1 => MediaManager.IsDocumentAvailable(DocumentNumber1);
        public virtual bool HasOpenDocument2 => MediaManager.IsDocumentAvailable(DocumentNumber2);
        public bool HasOpenDocument3 => MediaManager.IsDocumentAvailable(DocumentNumber3);
        public bool HasOpenDocument4 => MediaManager.IsDocumentAvailable(DocumentNumber4);
        public bool HasOpenDocument5 => MediaManager.IsDocumentAvailable(DocumentNumber5);

        /// <summary>
        /// The first two flags and all five open methods are virtual, so a subclass can change what
        /// is checked or opened. The commands have no CanExecute, so they stay enabled even when
        /// the matching HasOpenDocument is false.
        /// </summary>
        protected virtual void OpenDocument1() => MediaManager.OpenDocument(DocumentNumber1);
        protected virtual void OpenDocument2() => MediaManager.OpenDocument(DocumentNumber2);
        protected virtual void OpenDocument3() => MediaManager.OpenDocument(DocumentNumber3);
        protected virtual void OpenDocument4() => MediaManager.OpenDocument(DocumentNumber4);
        protected virtual void OpenDocument5() => MediaManager.OpenDocument(DocumentNumber5);

        #endregion
    }
}
