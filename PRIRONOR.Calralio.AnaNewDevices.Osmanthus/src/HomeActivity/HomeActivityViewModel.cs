using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using ServiceInterface;
using System;
using System.Threading;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.HomeActivity
{
    /// <summary>
    /// View model of the home tile. It mirrors the activity's properties, maps the status codes to
    /// ItemStatus, and shows core state transitions as reconnect status text.
    /// </summary>
    public class HomeActivityViewModel : ObservableObject, IViewModel
    {
        private readonly HomeActivity _activity;
        private readonly ICore _core;
        private string _reconnectStatus = "";
        private IMediaManager _mediaManager;

        /// <summary>
        /// The name of the Osmanthus instrument. 
        /// </summary>
        /// <value> The name of the Osmanthus instrument. </value>
        public string Name => _activity.Name;

        /// <summary>
        /// Reconnect instrument
        /// </summary>

        public DelegateCommand ReconnectCommand { get; }

        /// <summary>
        /// Update content
        /// </summary>
        public DelegateCommand RefreshCommand { get; }


        /// <summary>
        /// Returns the current status of the reconnection attempt.
        /// </summary>
        /// <value> Returns the current status of the reconnection attempt. </value>
        public string ReconnectStatus
        {
            get => _reconnectStatus;

            private set
            {
                // Raising only on a real change avoids redundant UI updates, because the core
                // state handler sets an empty string again and again.
                if (_reconnectStatus != value)
                {
                    _reconnectStatus = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Returns the connection status of the instrument.
        /// </summary>
        public bool IsConnected => _activity.IsConnected;

        /// <summary>
        /// Returns isConnected inverted.
        /// </summary>
        public bool IsNotConnected => !_activity.IsConnected;

        /// <summary>
        /// Returns whether the instrument is connected and display information has been retrieved.
        /// </summary>
        /// <value> Returns whether the instrument is connected and display information has been retrieved. </value>
        public bool IsConnectedAndUpdated => _activity.IsConnected && _activity.IsUpdated;


        /// <summary>
        /// See HomeActivity
        /// </summary>
        /// <value> The instrument information. </value>
        public IInstrumentInfo InstrumentInfo => _activity.InstrumentInfo;

        public int FilterInitialization => _activity.FilterInitialization;
        public int GratingInitialization => _activity.GratingInitialization;
        public int WavelengthCalibration => _activity.WavelengthCalibration;
        public int LightSourceInitialization => _activity.LightSourceInitialization;

        public DateTime LastServiceDate => _activity.LastServiceDate;
        public DateTime NextServiceDate => _activity.NextServiceDate;

        public ItemStatus OsmanthusModelStatus => StatusFromBool(_activity.ModelDesignationIsOk);

        /// <summary>
        /// See HomeActivity
        /// </summary>
        public ItemStatus FilterInitializationStatus => StatusFromInt(_activity.FilterInitialization);

        /// <summary>
        /// See HomeActivity
        /// </summary>
        public ItemStatus GratingInitializationStatus => StatusFromInt(_activity.GratingInitialization);

        /// <summary>
        /// See HomeActivity
        /// </summary>
        public ItemStatus WavelengthCalibrationStatus => StatusFromInt(_activity.WavelengthCalibration);

        /// <summary>
        /// See HomeActivity
        /// </summary>
        public ItemStatus LightSourceInitializationStatus => StatusFromInt(_activity.LightSourceInitialization);

        /// <summary>
        /// The overall status derived from componenent status.
        /// </summary>
        public ItemStatus OverallStatus => StatusFormOverView();

        /// <summary>
        /// Open service manual command
        /// </summary>
        public DelegateCommand OpenServiceManualCommand { get; }

        private bool _canRefresh = true;

        /// <summary>
        /// Constructs the HomeActivityViewModel
        /// </summary>
        /// <param name="activity"> The activity. </param>
        /// <param name="core"> The core. </param>
        /// <exception cref="ArgumentNullException"> Thrown if a parameter is not set </exception>
        public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager)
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

            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);

            _activity.PropertyChanged += _activity_PropertyChanged;
            _core.CoreStateChanged += _core_CoreStateChanged;
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            switch (_core.CoreState)
            {
                case CoreState.Shutdowned:
                    // The handler detaches itself once the device unloads, so this view model does
                    // not receive core events for the next device.
                    _core.CoreStateChanged -= _core_CoreStateChanged;
                    ReconnectStatus = "";
                    break;
                case CoreState.DeviceLoaded:
                case CoreState.DeviceUninitialized:
                    ReconnectStatus = "";
                    break;
                case CoreState.ReconnectingDevice:
                    ReconnectStatus = PRIRONOR.Calralio.Properties.Text.CoreStateConnecting;
                    break;
                case CoreState.DisconnectingDevice:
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
        /// Any property change on the activity refreshes every bound property, because most of the
        /// properties here are pass-throughs with no change notification of their own.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
            RaisePropertyChanged(nameof(Name));
            // CanReconnect depends on the core state, which the command cannot observe on its own.
            ReconnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Triggers a reconnect attempt, and sets the status accordingly
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                await _activity.ReconnectAsync(CancellationToken.None);
                ReconnectStatus = "";
            }
            catch (Exception x)
            {
                ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError, x.Message);
            }
        }

        private bool CanReconnect()
        {
            return _core.CoreState == CoreState.DeviceUninitialized;
        }

        /// <summary>
        /// Update device parameters on home tile manually
        /// </summary>
        private async void Refresh()
        {
            try
            {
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

        private bool CanRefresh()
        {
            return _canRefresh;
        }

        private ItemStatus StatusFromBool(bool? status)
        {
            if (status == null)
            {
                return ItemStatus.Undefined;
            }

            if (status == true)
            {
                return ItemStatus.Success;
            }

            return ItemStatus.Error;
        }

        /// <summary>
        /// Values other than 0, 1 and 2 map to Undefined. An Undefined component leads to Warning
        /// in the overall status.
        /// </summary>
        private ItemStatus StatusFromInt(int? status)
        {
            if (status == null)
            {
                return ItemStatus.Undefined;
            }

            // 0 = property init failed
            if (status == 0)
            {
                return ItemStatus.Error;
            }

            // 1 = property initialized
            if (status == 1)
            {
                return ItemStatus.Success;
            }

            if (status == 2)
            {
                return ItemStatus.Warning;
            }

            return ItemStatus.Undefined;
        }

        /// <summary>
        /// Example: states 1, 1, 2, 0 give Error, because one 0 outweighs any warning. States 1, 1,
        /// 1, 2 give Warning.
        /// </summary>
        private ItemStatus StatusFormOverView()
        {
            // Sucess: Component states are all 1
            if (FilterInitializationStatus == ItemStatus.Success && 
                GratingInitializationStatus == ItemStatus.Success &&
                WavelengthCalibrationStatus == ItemStatus.Success &&
                LightSourceInitializationStatus == ItemStatus.Success)
            {
                return ItemStatus.Success;
            }

            // Fail: At least one component returns 0
            if (FilterInitializationStatus == ItemStatus.Error ||
                GratingInitializationStatus == ItemStatus.Error ||
                WavelengthCalibrationStatus == ItemStatus.Error ||
                LightSourceInitializationStatus == ItemStatus.Error)
            {
                return ItemStatus.Error;
            }

            // Warning: Otherwise
            return ItemStatus.Warning;
        }

        ///<summary> Opens the service manual </summary>
        private void OpenServiceManual()
        {
            _mediaManager.OpenDocument("OsmanthusServiceManualNumber");
        }

        public bool HasServiceManual
        {
            get { return _mediaManager.IsDocumentAvailable("OsmanthusServiceManualNumber"); }
        }
    }
}
