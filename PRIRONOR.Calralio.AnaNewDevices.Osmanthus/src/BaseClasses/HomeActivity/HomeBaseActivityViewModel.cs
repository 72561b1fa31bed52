using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using ServiceInterface;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.HomeActivity
{
    /// <summary>
    /// Base model for HomeActivities. These are shown as the home page for specific instruments.
    /// </summary>
    public abstract class HomeBaseActivityViewModel : ObservableObject, IViewModel
    {
        private readonly HomeBaseActivity _activity;
        private readonly ICore _core;
        private IMediaManager _mediaManager;
        /// <summary>
        /// Starts empty, and an empty string means no reconnect message is shown.
        /// </summary>
        private string _reconnectStatus = "";
        /// <summary>
        /// Starts true so Refresh is available before any update has run.
        /// </summary>
        private bool _canRefresh = true;
        /// <summary>
        /// The name of the instrument.
        /// </summary>
        public string Name => _activity.Name;

        /// <summary>
        /// Command that will reconnect available instruments/virtual instruments and update the GUI accordingly.
        /// </summary>
        public DelegateCommand ReconnectCommand { get; }

        /// <summary>
        /// Command that will update the info shown on the GUI i.e. endpoint status and info.
        /// </summary>
        public DelegateCommand RefreshCommand { get; }

        /// <summary>
        /// Gets the formated string indicating the current status of Reconnect.
        /// </summary>
        public string ReconnectStatus
        {
            get { return _reconnectStatus; }
            private set
            {
                // Skips the change event when the text is unchanged. The core handler sets the
                // same text repeatedly.
                if (_reconnectStatus != value)
                {
                    _reconnectStatus = value;
                    RaisePropertyChanged(nameof(ReconnectStatus));
                }
            }
        }

        /// <summary>
        /// Gets wether the instrument is connected.
        /// </summary>
        public bool IsConnected
        {
            get { return _activity.IsConnected; }
        }

        /// <summary>
        /// Gets wether the instrument is not connected.
        /// </summary>
        public bool IsNotConnected
        {
            // Computed from the same flag as IsConnected, so the two are always opposite.
            get { return !_activity.IsConnected; }
        }

        /// <summary>
        /// Gets wether the instrument is connected and the instrument data is updated.
        /// </summary>
        public bool IsConnectedAndUpdated
        {
            // True only when connected and the data has also been updated. Connected alone is not
            // enough.
            get { return _activity.IsConnected && _activity.IsUpdated; }
        }

        /// <summary>
        /// Gets the <see cref="IInstrumentInfo"/> for the instrument and its endpoints.
        /// </summary>
        public IInstrumentInfo InstrumentInfo
        {
            get { return _activity.InstrumentInfo; }
        }

        #region Connection
        /// <summary>
        /// Gets the filter initialization state of the instrument.
        /// </summary>
        public int FilterInitialization
        {
            get { return _activity.FilterInitialization; }
        }

        /// <summary>
        /// Gets the grating initialization state of the instrument.
        /// </summary>
        public int GratingInitialization
        {
            get { return _activity.GratingInitialization; }
        }

        /// <summary>
        /// Gets the wavelength calibration state of the instrument.
        /// </summary>
        public int WavelengthCalibration
        {
            get { return _activity.WavelengthCalibration; }
        }

        /// <summary>
        /// Gets the light source initialization state of the instrument.
        /// </summary>
        public int LightSourceInitialization
        {
            get { return _activity.LightSourceInitialization; }
        }

        /// <summary>
        /// Gets the latest done service date.
        /// </summary>
        public DateTime LastServiceDate
        {
            get { return _activity.LastServiceDate; }
        }

        /// <summary>
        /// Gets the next service date.
        /// </summary>
        public DateTime NextServiceDate
        {
            get { return _activity.NextServiceDate; }
        }

        /// <summary>
        /// Gets the status of the Lid.
        /// </summary>
        public ELidStatus LidStatus
        {
            get { return _activity.LidStatus; }
        }

        /// <summary>
        /// Gets the status of the Barcode.
        /// </summary>
        public EBarcodeStatus BarcodeStatus
        {
            get { return _activity.BarcodeStatus; }
        }

        /// <summary>
        /// Gets the sample holder position.
        /// </summary>
        public string SampleHolderPosition
        {
            get { return _activity.SampleHolderPosition; }
        }

        /// <summary>
        /// Gets the selected filter position.
        /// </summary>
        public int FilterPosition
        {
            get { return _activity.FilterPosition; }
        }

        /// <summary>
        /// Gets the wavelength position.
        /// </summary>
        public string CurrentWavelength
        {
            get { return _activity.CurrentWavelength; }
        }

        /// <summary>
        ///  Gets the sample energy.
        /// </summary>
        public int CurrentSampleEnergy
        {
            get { return _activity.CurrentSampleEnergy; }
        }

        /// <summary>
        /// Gets the reference level.
        /// </summary>
        public int CurrentReferenceEnergy
        {
            get { return _activity.CurrentReferenceEnergy; }
        }
        #endregion Connection

        #region FirmwareConfiguration
        /// <summary>
        /// Gets the correct <see cref="ItemStatus"/> for <see cref="_activity"/>.<see cref="_activity.ModelDesignationIsOk"/>.
        /// </summary>
        public ItemStatus OsmanthusModelStatus
        {
            // Null from the activity shows as Unknown, true as Ok and false as Failed.
            get { return StatusFromBool(_activity.ModelDesignationIsOk); }
        }
        #endregion FirmwareConfiguration

        #region Diagram
        /// <summary>
        /// Gets the correct <see cref="ItemStatus"/> for <see cref="FilterInitialization"/>.
        /// </summary>
        public ItemStatus FilterInitializationStatus
        {
            get { return StatusFromInt(FilterInitialization); }
        }

        /// <summary>
        /// Gets the correct <see cref="ItemStatus"/> for <see cref="GratingInitialization"/>.
        /// </summary>
        public ItemStatus GratingInitializationStatus
        {
            get { return StatusFromInt(GratingInitialization); }
        }

        /// <summary>
        /// Gets the correct <see cref="ItemStatus"/> for <see cref="WavelengthCalibration"/>.
        /// </summary>
        public ItemStatus WavelengthCalibrationStatus
        {
            get { return StatusFromInt(WavelengthCalibration); }
        }

        /// <summary>
        /// Gets the correct <see cref="ItemStatus"/> for <see cref="LightSourceInitialization"/>.
        /// </summary>
        public ItemStatus LightSourceInitializationStatus
        {
            get { return StatusFromInt(LightSourceInitialization); }
        }

        /// <summary>
        /// Gets the correct <see cref="ItemStatus"/> for the 'overview' status.
        /// </summary>
        public ItemStatus OverallStatus
        {
            get { return StatusFormOverView(); }
        }
        #endregion Diagram

        /// <summary>
        /// The <see cref="DelegateCommand"/> for the InfoResource ("Service Manual")
        /// </summary>
        public DelegateCommand OpenServiceManualCommand { get; }

        /// <summary>
        /// Creates a new instance of <see cref="HomeBaseActivityViewModel"/>.
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="core"></param>
        /// <param name="mediaManager"></param>
        public HomeBaseActivityViewModel(HomeBaseActivity activity, ICore core, IMediaManager mediaManager)
        {
            // All three dependencies are required. Every property and command reads them without
            // null checks.
            if (activity == null) throw new ArgumentNullException(nameof(activity));
            if (core == null) throw new ArgumentNullException(nameof(core));
            if (mediaManager == null) throw new ArgumentNullException(nameof(mediaManager));

            _mediaManager = mediaManager;

            _activity = activity;
            _core = core;

            // Reconnect is gated by the core state and Refresh by its own flag. The service manual
            // command is always enabled.
            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);

            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);


            // These handlers keep this view model reachable from the activity and the core. The
            // activity subscription is never removed.
            _activity.PropertyChanged += _activity_PropertyChanged;
            _core.CoreStateChanged += _core_CoreStateChanged;
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            // Turns core states into the reconnect text shown on the page. Connected, DeviceLost
            // and NoDevice clear the text. DeviceFound, Busy and unlisted states leave the last
            // text in place.
            switch (_core.CoreState)
            {
                case CoreState.Connected:
                    // Unsubscribes after the first Connected state, so ReconnectStatus stops
                    // following core states from then on. Nothing in this class subscribes again.
                    _core.CoreStateChanged -= _core_CoreStateChanged; 
                    ReconnectStatus = "";
                    break;

                case CoreState.DeviceLost:
                case CoreState.NoDevice:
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Any change on the activity re-raises every property, because nearly all properties here
        /// just pass through to the activity. Name is raised separately and reconnect availability
        /// is re-queried.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
            RaisePropertyChanged(nameof(Name));
            // CanReconnect depends on the core state, which WPF does not watch. This nudge makes
            // the button re-enable when the instrument is lost.
            ReconnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Async void because it runs as a command handler. Any exception from the reconnect must
        /// be caught here, or it would go unobserved on the UI context.
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                // A new default token can never be cancelled, so the reconnect runs to completion
                // or failure.
                await _activity.ReconnectAsync(new System.Threading.CancellationToken());
                ReconnectStatus = "";
            }
            catch (Exception e)
            {
                // The failure message stays visible until the next core state change or reconnect
                // overwrites it.
                ReconnectStatus = string.Format(Text.ConnectionAttemptError, e.Message);
            }
        }

        private bool CanReconnect()
        {
            // Reconnect is only offered when the core has no device. This stops a reconnect while
            // a connection is running or already up.
            return _core.CoreState == CoreState.NoDevice;
        }

        private async void Refresh()
        {
            try
            {
                // Disables Refresh while an update runs, so repeated clicks cannot start
                // overlapping updates.
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                // Errors are swallowed below. The only sign of a failed update is whatever the
                // activity itself reports through its properties.
                await _activity.UpdateContent(new System.Threading.CancellationToken());
            }
            catch (Exception)
            {
                //ignore, the current updating facility has a reconnect functionality if the instrument thorws and error while updating.
            }
            finally
            {
                // Runs in finally so Refresh is enabled again even when the update throws.
                _canRefresh = true;
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanRefresh()
        {
            return _canRefresh;
        }

        /// <summary>
        /// Change <see cref="bool"/> parameter to <see cref="ItemStatus"/> parameter
        /// </summary>       
        private ItemStatus StatusFromBool(bool? status)
        {
            // A missing value shows as Unknown instead of being treated as false.
            if (!status.HasValue)
                return ItemStatus.Unknown;

            if (((bool)status) == true)
                return ItemStatus.Ok;
            else
                return ItemStatus.Failed;
        }

        /// <summary>
        /// Change <see cref="int"/> parameter to <see cref="ItemStatus"/> parameter
        /// </summary>
        private ItemStatus StatusFromInt(int? status)
        {
            if (!status.HasValue)
                return ItemStatus.Unknown;

            // Maps the instrument's raw state codes: 0 is failed, 1 is done and 2 is still
            // running. Any other value, including negatives, shows as Unknown rather than
            // throwing.
            switch (status)
            {
                case 0:
                    return ItemStatus.Failed;
                case 1:
                    return ItemStatus.Ok;
                case 2:
                    return ItemStatus.InProgress;
                default:
                    return ItemStatus.Unknown;
            }
        }

        /// <summary>
        /// Decides wich <see cref="ItemStatus"/> should go on the overall status
        /// </summary>
        /// <returns></returns>
        private ItemStatus StatusFormOverView()
        {
            // Ok only when all four initialization lights are Ok. Otherwise a single Failed light
            // makes the overall light Failed, and anything else shows InProgress, including
            // Unknown lights. For example, Ok, Ok, Unknown, Ok gives InProgress, and Ok,
            // InProgress, Failed, Ok gives Failed.
            if (FilterInitializationStatus == ItemStatus.Ok &&
                GratingInitializationStatus == ItemStatus.Ok &&
                WavelengthCalibrationStatus == ItemStatus.Ok &&
                LightSourceInitializationStatus == ItemStatus.Ok)
            {
                return ItemStatus.Ok;
            }
            else
            {
                if (FilterInitializationStatus == ItemStatus.Failed ||
                    GratingInitializationStatus == ItemStatus.Failed ||
                    WavelengthCalibrationStatus == ItemStatus.Failed ||
                    LightSourceInitializationStatus == ItemStatus.Failed)
                {
                    return ItemStatus.Failed;
                }
                else
                {
                    return ItemStatus.InProgress;
                }
            }
        }

        /// <summary>
        /// Opens the Osmanthus service manual
        /// </summary>
        private void OpenServiceManual()
        {
            // Uses the same key that HasServiceManual checks. Both must change together.
            _mediaManager.OpenDocument("OsmanthusServiceManualNumber");
        }

        /// <summary>
        /// Checks if the Osmanthus service manual is cached
        /// </summary>
        public bool HasServiceManual { get => _mediaManager.IsDocumentAvailable("OsmanthusServiceManualNumber"); }
    }
}
