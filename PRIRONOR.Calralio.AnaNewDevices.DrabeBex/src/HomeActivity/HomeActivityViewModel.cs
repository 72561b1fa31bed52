/*
 * Backs a home screen for a connected device. Most properties pass straight through to the
 * activity. Whenever the activity raises any property change, the view model re-announces the
 * whole set, so bindings refresh together. A core-state handler turns connection states into a
 * status text until the core reports Ready, then unsubscribes. Commands reconnect the device,
 * refresh its content, or open one of three service manuals, whose visibility depends on the
 * activity's board flags. A device error is shown through OkRequest when the activity signals
 * ShowErrorDialog.
 */
using jalraRio;
using PRIRONOR.Calralio.Properties;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Windows;
using System.ComponentModel;
using System.Threading;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity
{
    public class HomeActivityViewModel : ObservableObject, IViewModel
    {
        private readonly PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity.HomeActivity _activity;
        private readonly ICore _core;

        private string _reconnectStatus = string.Empty;
        /// <summary>
        /// Backs CanRefresh. It is false while an UpdateContent call is running, which disables the
        /// refresh command.
        /// </summary>
        private bool _canRefresh = true;

        private IMediaManager _mediaManager;

        public string Name => _activity.Name;
        public DelegateCommand ReconnectCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        public ObservableCollection<PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity.HomeActivity.DeviceStatusValue> MainDeviceStatusList => _activity.MainDeviceStatusList;
        public ObservableCollection<PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity.HomeActivity.DeviceStatusValue> OptionalDeviceStatusList => _activity.OptionalDeviceStatusList;
        public DateTime? NextServiceDate => _activity.NextServiceDate;
        public DateTime? LastServiceDate => _activity.LastServiceDate;
        public string BeakerHeight => _activity.BeakerHeight;
        public string RackType => _activity.RackType;
        public int RackRows => _activity.RackRows;
        public bool HasRackDrive => _activity.HasRackDrive;
        public bool HasTowerA => _activity.HasTowerA;
        public bool HasTowerB => _activity.HasTowerB;
        public string TowerAType => _activity.TowerAType;
        public string TowerBType => _activity.TowerBType;
        public string TowerAOrientation => _activity.TowerAOrientation;
        public string TowerBOrientation => _activity.TowerBOrientation;
        public InteractionRequest<IConfirmation> OkRequest { get; }
        public string ConcatedErrorMsg => _activity.ConcatedErrorMsg;
        protected string JalraRioManual => "JalraRioManual";

        public string ReconnectStatus
        {
            get
            {
                return _reconnectStatus;
            }

            private set
            {
                if (_reconnectStatus != value)
                {
                    _reconnectStatus = value;
                    RaisePropertyChanged("ReconnectStatus");
                }
            }
        }

        public DelegateCommand OpenServiceManualGtCommand { get; }

        public DelegateCommand OpenServiceManualKfCommand { get; }

        public DelegateCommand OpenServiceManualPxCommand { get; }

        /// <summary>
        /// InstrumentInfo is read on every get. These values reach the view through the blanket
        /// re-announcement in _activity_PropertyChanged.
        /// </summary>
        public string SerialNumber => _activity.InstrumentInfo.serialNumber;

        public string DevicePlatform => _activity.InstrumentInfo.devicePlatform.ToString();

        public string DeviceType => _activity.InstrumentInfo.deviceType.GetDescription();

        public string ChipId => _activity.InstrumentInfo.deviceId;

        public string SwVersion => _activity.InstrumentInfo.softwareVersion;

        public string HwVersion => _activity.InstrumentInfo.hardwareVersion;

        public string ServiceTechnicianName => _activity.ServiceTechnicianName;

        public bool IsUpdated => _activity.IsUpdated;

        /// <summary>
        /// True only when the device is both connected and updated. IsNotConnected is just the
        /// negation of IsConnected and ignores IsUpdated.
        /// </summary>
        public bool IsConnectedAndUpdated => _activity.IsConnected && _activity.IsUpdated;

        public bool IsNotConnected => !_activity.IsConnected;

        public bool ShowErrorDialog => _activity.ShowErrorDialog;

        public ObservableCollection<DrabeBexPxDeviceStatistic> PxDeviceStatistics => _activity.PxDeviceStatistics;

        /// <summary>
        /// All three dependencies are required. A null throws ArgumentNullException before any
        /// field is set or any event is subscribed.
        /// </summary>
        public HomeActivityViewModel(PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity.HomeActivity activity, ICore core, IMediaManager mediaManager)
        {
            if (activity == null)
                throw new ArgumentNullException(nameof(activity));
            if (core == null)
                throw new ArgumentNullException(nameof(core));
            if (mediaManager == null)
                throw new ArgumentNullException(nameof(mediaManager));

            _mediaManager = mediaManager;
            _activity = activity;
            _core = core;

            // CanReconnect always returns true, so the reconnect command is never disabled.
            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);

            OpenServiceManualGtCommand = new DelegateCommand(OpenServiceManualGt);
            OpenServiceManualKfCommand = new DelegateCommand(OpenServiceManualKf);
            OpenServiceManualPxCommand = new DelegateCommand(OpenServiceManualPx);

            OkRequest = new InteractionRequest<IConfirmation>();

            // Both handlers stay attached for the life of this object; the core handler detaches
            // itself once Ready is seen.
            _activity.PropertyChanged += _activity_PropertyChanged;
            _core.CoreStateChanged += _core_CoreStateChanged;
        }

        /// <summary>
        /// Maps each core state to a localized status text. States not listed here leave the
        /// current text unchanged.
        /// </summary>
        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            switch (_core.CoreState)
            {
                case CoreState.Ready:
                    ReconnectStatus = string.Empty;
                    // After Ready this view model stops listening to the core, so later states
                    // no longer update ReconnectStatus.
                    _core.CoreStateChanged -= _core_CoreStateChanged;
                    break;
                // Load results clear the text, but unlike Ready they keep the subscription.
                case CoreState.LoadSuccessful:
                case CoreState.LoadingFailed:
                    ReconnectStatus = string.Empty;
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Any activity property change, whatever its name, re-raises notifications for every
        /// listed property. There is no per-property mapping.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged("SerialNumber");
            RaisePropertyChanged("DevicePlatform");
            RaisePropertyChanged("DeviceType");
            RaisePropertyChanged("ChipId");
            RaisePropertyChanged("NextServiceDate");
            RaisePropertyChanged("LastServiceDate");
            RaisePropertyChanged("BeakerHeight");
            RaisePropertyChanged("RackType");
            RaisePropertyChanged("HasRackDrive");
            RaisePropertyChanged("SwVersion");
            RaisePropertyChanged("HwVersion");
            RaisePropertyChanged("ServiceTechnicianName");
            RaisePropertyChanged("IsConnectedAndUpdated");
            RaisePropertyChanged("IsNotConnected");
            // Asks the reconnect command to re-query its enabled state after the connection flags
            // may have changed.
            ReconnectCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged("ShowErrorDialog");
            RaisePropertyChanged("ConcatedErrorMsg");
            RaisePropertyChanged("IsUpdated");
            RaisePropertyChanged("TowerAOrientation");
            RaisePropertyChanged("TowerBOrientation");
            RaisePropertyChanged("RackRows");
            RaisePropertyChanged("HasTowerA");
            RaisePropertyChanged("HasTowerB");
            RaisePropertyChanged("TowerAType");
            RaisePropertyChanged("TowerBType");
            RaisePropertyChanged("PxDeviceStatistics");
            ReconnectCommand.CanExecute();

            // The error dialog opens only for a change named ShowErrorDialog whose value is now
            // true, and only when an error message exists. Other changes never open it.
            if(e.PropertyName == nameof(ShowErrorDialog))
            {
                if (ShowErrorDialog == true)
                {
                    if(_activity.ConcatedErrorMsg != null)
                    {
                        // Raising OkRequest asks the bound view to show an OK dialog with the
                        // device-error title and the concatenated error message.
                        OkRequest.Raise(new OkDialog { Title = DrabeBexText.DeviceErrorStatus, Content = _activity.ConcatedErrorMsg });
                    }
                }
            }
        }

        /// <summary>
        /// As an async void command handler it must catch its own exceptions. A failure writes the
        /// exception message into the status text, and success clears it.
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                await _activity.ReconnectAsync(CancellationToken.None);
                ReconnectStatus = string.Empty;
            }
            catch (Exception e)
            {
                ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError, e.Message);
            }
        }

        bool CanReconnect()
        {
            return true;
        }

        private async void Refresh()
        {
            try
            {
                // Disabling the command before the await stops a second update from starting while
                // one runs. The finally block re-enables it whether the update completes or
                // throws.
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                // Update failures are swallowed here and leave no status text.
                await _activity.UpdateContent(CancellationToken.None);
            }
            catch(Exception )
            {
                //Ignore.
            }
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

        private void OpenServiceManualGt()
        {
            _mediaManager.OpenDocument("GT_JalraRioManualNumber");
        }

        /// <summary>
        /// The Gt manual is offered only when its document is available and neither HasKfBoard nor
        /// HasPxBoard is set. The Kf and Px manuals each need their own flag, so a device with both
        /// boards offers both.
        /// </summary>
        public bool HasServiceManualGt
        {
            get
            {
                return _mediaManager.IsDocumentAvailable("GT_JalraRioManualNumber") && !_activity.HasKfBoard && !_activity.HasPxBoard;
            }
        }

        private void OpenServiceManualKf()
        {
            _mediaManager.OpenDocument("KF_JalraRioManualNumber");
        }

        public bool HasServiceManualKf
        {
            get
            {
                return _mediaManager.IsDocumentAvailable("KF_JalraRioManualNumber") && _activity.HasKfBoard;
            }
        }

        private void OpenServiceManualPx()
        {
            _mediaManager.OpenDocument("PX_JalraRioManualNumber");
        }

        public bool HasServiceManualPx
        {
            get
            {
                return _mediaManager.IsDocumentAvailable("PX_JalraRioManualNumber") && _activity.HasPxBoard;
            }
        }
    }
}
