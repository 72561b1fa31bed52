/*
 * Reads the connected instrument's identity, four component status codes and two service dates
 * from the device, and exposes them as properties for a view. It also writes records to the record
 * service when the device connects and when the application closes. OnActivateAsync subscribes to
 * core state changes, and the event handler calls CheckCoreState. Both paths run UpdateContent
 * whenever the core reaches DeviceLoaded. UpdateContent fills the properties, and CreateRecord
 * formats whatever values they hold at the time it runs, so records are only complete after a
 * successful update.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Logging;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using PRIRONOR.Calralio.Record;
using ServiceInterface;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using static PRIRONOR.Calralio.AnaNewDevices.Osmanthus.OsmanthusConstants;


namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.HomeActivity

{
    public class HomeActivity : BaseActivity
    {
        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Starts false and is never reset, so each instance writes at most one Connect record.
        /// </summary>
        private bool _connectRecordCreated;
        private IInstrumentInfo _instrumentInfo;
        private bool _isUpdated;

        /// <summary>
        /// Constructor of the HomeActivity
        /// </summary>
        /// <param name="core"> The core. </param>
        /// <param name="deviceCommunication"> The device communication. </param>
        /// <param name="recordService"> The record service to manage communication with database </param>
        /// <exception cref="System.ArgumentNullException"> Thrown if a parameter is not set </exception>
        public HomeActivity(ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService)
        {
            if (core == null)
                throw new ArgumentNullException(nameof(core));

            if (deviceCommunication == null)
                throw new ArgumentNullException(nameof(deviceCommunication));

            if (recordService == null)
                throw new ArgumentNullException(nameof(recordService));

            _core = core;
            // Registered at construction rather than on activation, so a Disconnect record can be
            // written on closing even if the activity was never activated.
            _core.Context.ClosingHandler = ClosingHandler;
            _deviceCommunication = deviceCommunication;
            _recordService = recordService;
            // Cached here and read again in UpdateContent, because the context's device may only
            // be available once the core has loaded it.
            _dsmDevice = core.Context?.DsmDevice;
        }

        #region IActivity


        /// <inheritdoc/>	
        public override string Name => ""; // not needed, since activity is not in active activity tab bar

        #endregion

        #region public properties

        public bool IsConnected => _core.CoreState == CoreState.DeviceLoaded;

        /// <summary>
        /// The dsmDevice
        /// </summary>
        private DSM.IDsmDevice _dsmDevice { get; set; }

        /// <summary>
        /// The Osmanthus model designation
        /// </summary>
        public bool? ModelDesignationIsOk => (InstrumentInfo?.Type == _dsmDevice?.ModelName);

        /// <summary>
        /// The status of FilterInitialization from device. 
        /// Maybe sets to 0 (fail), 1(success) and to 2 (undefined) while the core state is not loaded
        /// </summary>
        public int FilterInitialization { get; private set; }

        /// <summary>
        /// The status of GratingInitialization from device. 
        /// Maybe sets to 0 (fail), 1(success) and to 2 (undefined) while the core state is not loaded
        /// </summary>
        public int GratingInitialization { get; private set; }

        /// <summary>
        /// The status of WavelengthCalibration from device. 
        /// Maybe sets to 0 (fail), 1(success) and to 2 (undefined) while the core state is not loaded
        /// </summary>
        public int WavelengthCalibration { get; private set; }

        /// <summary>
        /// The status of LightSourceInitialization from device. 
        /// Maybe sets to 0 (fail), 1(success) and to 2 (undefined) while the core state is not loaded
        /// </summary>
        public int LightSourceInitialization { get; private set; }

        /// <summary>
        /// The instrument info.
        /// </summary>
        /// <value> </value>
        public IInstrumentInfo InstrumentInfo
        {
            get => _instrumentInfo;
            set
            {
                _instrumentInfo = value;
                // HomeActivityViewModel re-raises all of its own properties on any change here.
                // The status and date properties raise nothing themselves, so they only reach the
                // view through this event or IsUpdated.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Whether any updates were retrieved from the instrument.
        /// </summary>
        /// <value> Whether any updates were retrieved from the instrument. </value>
        public bool IsUpdated
        {
            get => _isUpdated;
            private set
            {
                _isUpdated = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The next service date from device
        /// </summary>
        public DateTime NextServiceDate { get; private set; } = DateTime.Now;

        /// <summary>
        /// The last service date from device
        /// </summary>
        public DateTime LastServiceDate { get; private set; } = DateTime.Now;

        /// <summary>
        /// Raw device strings, kept alongside the parsed DateTime values.
        /// </summary>
        private string LastServiceDateString = "";
        private string NextServiceDateString = "";


        #endregion

        #region private methods

        /// <summary>
        /// Writes a Disconnect record only while a device is loaded; in any other state nothing is
        /// recorded.
        /// </summary>
        private async Task ClosingHandler(CancellationToken cancellationToken)
        {
            if (_core.CoreState == CoreState.DeviceLoaded)
                CreateRecord("Base:Disconnect");
            await Task.FromResult<int>(0);
        }
        
        /// <summary>
        /// Event handlers must be async void, so exceptions are caught here; otherwise they would
        /// escape without a caller to observe them.
        /// </summary>
        private async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await CheckCoreState();
            }
            catch (Exception x)
            {
                Logger.Error(x);
            }
        }

        /// <summary>
        /// Refreshes content only in DeviceLoaded. It still raises IsConnected for every state, so
        /// bound views re-read it after any transition.
        /// </summary>
        private async Task CheckCoreState()
        {
            if (_core.CoreState == CoreState.DeviceLoaded)
            {
                try
                {
                    // Uses the activity's own token source, because an event handler has no caller
                    // token to pass on.
                    await UpdateContent(CancellationTokenSource.Token);
                }
                catch (Exception x)
                {
                    IsUpdated = false;
                    Logger.Error("Updating content threw an exception", x);
                }
            }
            // Raised after the update has finished, so listeners see IsConnected together with the
            // fresh values.
            RaisePropertyChanged(nameof(IsConnected));
        }

        /// <inheritdoc/>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Subscribed before the initial update so that a state change during the update still
            // triggers CheckCoreState; OnDeactivate removes it again.
            _core.CoreStateChanged += _core_CoreStateChanged;

            try
            {
                if (_core.CoreState == CoreState.DeviceLoaded)
                {
                    await UpdateContent(cancellationToken);
                }
            }
            catch (Exception x)
            {
                // Any exception type lands here, including parse errors from UpdateContent, and
                // marks the content as not updated.
                IsUpdated = false;
                Logger.Error("Updating content threw an exception", x);
            }
        }

        /// <inheritdoc/>
        protected override void OnDeactivate()
        {
            // Pairs with the subscription in OnActivateAsync, so repeated activation does not
            // stack duplicate handlers.
            _core.CoreStateChanged -= _core_CoreStateChanged;
        }

        #endregion

        #region public methods

        /// <summary>
        /// This methods updates all device specific parameters on home tile
        /// </summary>
        /// <param name="cancellationToken"> The cancellation token </param>
        public async Task UpdateContent(CancellationToken cancellationToken)
        {
            Logger.Debug("Starting home activity content update");
        
            try
            {
                // Instrument info is read first and the DSM device is refreshed right after, so
                // ModelDesignationIsOk compares values from the same update.
                InstrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(cancellationToken);
                _dsmDevice = _core.Context?.DsmDevice;

                // GetProperty returns an object that is unboxed to int. A value of another type
                // throws InvalidCastException, which is not handled below. It propagates to the
                // caller and skips the Connect record.
                FilterInitialization = (int)await _deviceCommunication.GetProperty(cancellationToken, FilterInitializationPropertyAddress);
         
                GratingInitialization = (int)await _deviceCommunication.GetProperty(cancellationToken, GratingInitializationPropertyAddress);
           
                WavelengthCalibration = (int)await _deviceCommunication.GetProperty(cancellationToken, WavelengthCalibrationPropertyAddress);
             
                LightSourceInitialization = (int)await _deviceCommunication.GetProperty(cancellationToken, LightSourceInitializationPropertyAddress);

                LastServiceDateString = (string)await _deviceCommunication.GetProperty(cancellationToken, LastServiceDatePropertyAddress);
                // Expects a four-digit year, two-digit month and day, and a 24-hour time, parsed
                // with the invariant culture. Any other shape throws FormatException, which
                // escapes the CommandFailedException handler, so IsUpdated keeps its previous
                // value until the caller's catch sets it false.
                LastServiceDate = DateTime.ParseExact(LastServiceDateString, "yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture);

                NextServiceDateString = (string)await _deviceCommunication.GetProperty(cancellationToken, NextServiceDatePropertyAddress);
                NextServiceDate = DateTime.ParseExact(NextServiceDateString, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                // Set only after every read and parse has succeeded; its change event is what
                // pushes the new values to the view model.
                IsUpdated = true;
            }
            catch (CommandFailedException)
            {
                try
                {
                    // Disconnects after a failed command unless the core is already uninitialized.
                    // Errors from disconnecting are swallowed, so IsUpdated is still set to false.
                    if (_core.CoreState != CoreState.DeviceUninitialized)
                        await _deviceCommunication.DisconnectAsync(cancellationToken);
                }
                catch (Exception) { }

                IsUpdated = false;
            }

            // Reached after both success and CommandFailedException. A Connect record is therefore
            // written even when the reads failed, using whatever values the properties held
            // before.
            if (!_connectRecordCreated)
            {
                CreateRecord("Base:Connect");
                // Set whether or not the record was written, because CreateRecord logs its own
                // exceptions instead of throwing.
                _connectRecordCreated = true;
            }
        }
        
        private void CreateRecord(string taskName)
        {
            try
            {
                // Builds three sections: instrument identity, component status with the last
                // service date, and a table of modules.
                FormattedResult freqRecord = new FormattedResult();

                freqRecord.AppendTitle(new Title { Key = "Balance:InstrumentTitle" });
                // If InstrumentInfo is still null, this throws; the exception is logged below and
                // no record is written.
                freqRecord.AppendParameter(new TranslatableParameter { Key = "Activities:Name", Value = InstrumentInfo.Name });
                freqRecord.AppendParameter(new TranslatableParameter { Key = "Activities:Family", Value = InstrumentInfo.Family });
                freqRecord.AppendParameter(new TranslatableParameter { Key = "Activities:Interface", Value = InstrumentInfo.Interface });
                // The model check's text is appended directly to the type string.
                freqRecord.AppendParameter(new TranslatableParameter { Key = "Activities:Type", Value = InstrumentInfo.Type + StatusFromBool(ModelDesignationIsOk)});

                freqRecord.AppendTitle(new Title { Key = "Osmanthus:StatusAndStatistics" });
                freqRecord.AppendParameter(new TranslatableParameter { Key = "Osmanthus:FilterInitialization", Value = StatusFromInt(FilterInitialization)});
                freqRecord.AppendParameter(new TranslatableParameter { Key = "Osmanthus:GratingInitialization", Value = StatusFromInt(GratingInitialization) });
                freqRecord.AppendParameter(new TranslatableParameter { Key = "Osmanthus:WavelengthCalibration", Value = StatusFromInt(WavelengthCalibration) });
                freqRecord.AppendParameter(new TranslatableParameter { Key = "Osmanthus:LightSourceInitialization", Value = StatusFromInt(LightSourceInitialization) });
                freqRecord.AppendParameter(new TranslatableParameter { Key = "Balance:LastServiceDate", Value = LastServiceDate.ToShortDateString() });                
                                
                freqRecord.AppendTitle(new Title { Key = "Activities:Components" });
                
                freqRecord.AppendTableHeader(new TableHeaderFixedEqualWidth
                {
                    Keys = new string[] {
                        "Activities:Name",
                        "Activities:SerialNumber",
                        "Activities:SwVersion",
                        "Activities:HwVersion"
                        }
                });
                // Adds one row per module, in the order InstrumentInfo lists them.
                foreach (IModuleInfo info in InstrumentInfo.ModuleInfos)
                {
                    freqRecord.AppendTableRow(new TableRowFixedEqualWidth
                    {
                        Values = new string[]
                        {
                            info.Name,
                            info.SerialNumber,
                            info.SoftwareVersion,
                            info.HardwareVersion
                        }
                    });
                }

                // Start, append and finish must run in this order; the task name is given only at
                // finish, so both Connect and Disconnect share this layout.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(freqRecord);
                _recordService.FinishRecord(taskName);
            }
            catch (Exception x)
            {
                Logger.Error("Record creation threw an exception", x);
            }
        }

        /// <summary>
        /// This method allows a reconnect attempt.
        /// </summary>
        /// <param name="cancellationToken"> The cancellation token </param>
        public async Task ReconnectAsync(CancellationToken cancellationToken)
        {            
            // Passes the request straight through; exceptions reach the caller, which turns them
            // into the reconnect status text.
            await _deviceCommunication.ReconnectAsync(cancellationToken);
        }

        /// <summary>
        /// Null gives NA, true gives Pass, false gives Fail. For example, true becomes Status
        /// followed by " (" + Pass + ")".
        /// </summary>
        private string StatusFromBool(bool? status)
        {
            if (status == null)
            {
                return OsmanthusText.Status + " (" + OsmanthusText.NA + ")";
            }

            if (status == true)
            {
                return OsmanthusText.Status + " (" + OsmanthusText.Pass + ")";
            }

            return OsmanthusText.Status + " (" + OsmanthusText.Fail + ")";
        }

        /// <summary>
        /// 0 gives Fail, 1 gives Pass, and any other value, including 2, gives Warning.
        /// HomeActivityViewModel's mapping differs: there only 2 becomes Warning and other values
        /// become Undefined.
        /// </summary>
        private string StatusFromInt(int? status)
        {
            if (status == null)
            {
                return OsmanthusText.Status + " (" + OsmanthusText.NA + ")";
            }

            // 0 = property init failed
            if (status == 0)
            {
                return OsmanthusText.Status + " (" + OsmanthusText.Fail + ")"; ;
            }

            // 1 = property initialized
            if (status == 1)
            {
                return OsmanthusText.Status + " (" + OsmanthusText.Pass + ")";
            }

            return OsmanthusText.Status + " (" + OsmanthusText.Warning + ")";
        }
        #endregion
    }
}
