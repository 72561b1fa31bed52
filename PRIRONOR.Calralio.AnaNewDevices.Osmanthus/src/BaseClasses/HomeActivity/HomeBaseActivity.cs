namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.HomeActivity
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Activity;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus;
    using PRIRONOR.Calralio.DSM;
    using PRIRONOR.Calralio.Localization;
    using PRIRONOR.Calralio.Logging;
    using ILogger = PRIRONOR.Calralio.Logging.ILogger;
    using PRIRONOR.Calralio.Record;

    using ServiceInterface;

    /// <summary>
    /// Base implementation of the home activity.
    /// </summary>
    public abstract class HomeBaseActivity : BaseActivity
    {
        # region constants, enums, variables

        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Core functionalities for instruments. Controlling devices, context, execution/result handling, ...
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// Low level device communication.
        /// </summary>
        private readonly IDeviceCommunication _deviceCommunication;

        /// <summary>
        /// Record service instance.
        /// </summary>
        private readonly IRecordService _recordService;

        /// <summary>
        /// Field for update content which only need to executed once.
        /// </summary>
        private bool _connectRecordCreated;

        /// <summary>
        /// True if the values for this activity was updated, false if they are not.
        /// </summary>
        private bool _isUpdated;

        /// <summary>
        /// Gets the instrument info for creating a record.
        /// </summary>
        private IInstrumentInfo _instrumentInfo;

        # endregion

        # region properties

        /// <summary>
        /// Gets the name of the activity.
        /// </summary>
        public override string Name
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the boolean value which represent the comunication status.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Only the Connected state counts. Every other core state reports false.
                return this._core.CoreState == CoreState.Connected;
            }
        }

        /// <summary>
        /// Gets or sets the instrument type, version and serial number. The value is null while MCU is disconnected.
        /// </summary>
        private IDsmDevice _dsmDevice { get; set; }

        /// <summary>
        /// Gets a value indicating whether model designation has the correct value.
        /// </summary>
        public bool? ModelDesignationIsOk
        {
            get
            {
                // Both sides are null-propagated. Two nulls compare equal and give true, one null
                // gives false. The comparison always yields a bool, so this never returns null.
                return this.InstrumentInfo?.Type == this._dsmDevice?.ModelName;
            }
        }

        /// <summary>
        /// Gets the status (0-Not performed/1-Passed/2-Failed) for filter slow scan initialization on Power On and every Init command execution.
        /// </summary>
        public int FilterInitialization { get; private set; }

        /// <summary>
        /// Gets the status (0-Not performed/1-Passed/2-Failed) for grating initialization on Power On and every Init command execution.
        /// </summary>
        public int GratingInitialization { get; private set; }

        /// <summary>
        /// Gets the status (0-Not performed/1-Passed/2-Failed) for wavelength calibration detector phase (PMT grating scan) on Power On and every Init command execution.
        /// </summary>
        public int WavelengthCalibration { get; private set; }

        /// <summary>
        /// Gets the status (0-Not performed/1-Passed/2-Failed) for lamp initialization during execution of init command.
        /// </summary>
        public int LightSourceInitialization { get; private set; }

        /// <summary>
        /// Gets the status (0-Lid is closed/1-Lid is open) for lid status of sample chamber.
        /// </summary>
        public ELidStatus LidStatus { get; private set; }

        /// <summary>
        /// Gets the code status (0-Barcode read/1-No barcode read/2-Error reading barcode) and bar code of the Sample.
        /// </summary>
        public EBarcodeStatus BarcodeStatus { get; private set; }

        /// <summary>
        /// Gets the type of sample holder - sample or tissue holder.
        /// </summary>
        public string SampleHolderPosition { get; private set; }

        /// <summary>
        /// Gets the position of filter.
        /// </summary>
        public int FilterPosition { get; private set; }

        /// <summary>
        /// Gets the current wavelength.
        /// </summary>
        public string CurrentWavelength { get; private set; }

        /// <summary>
        /// Gets the energy recorded by the photodiode (at system autozero or at sample measurement).
        /// </summary>
        public int CurrentSampleEnergy { get; private set; }

        /// <summary>
        /// Gets the energy recorded by the photodiode (at system autozero or at sample measurement).
        /// </summary>
        public int CurrentReferenceEnergy { get; private set; }

        /// <summary>
        /// Gets or sets the instrument info for creating a record.
        /// </summary>
        public IInstrumentInfo InstrumentInfo
        {
            get
            {
                return this._instrumentInfo;
            }

            set
            {
                this._instrumentInfo = value;
                this.RaisePropertyChanged("InstrumentInfo");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the values for this activity was updated or not.
        /// </summary>
        public bool IsUpdated
        {
            get
            {
                return this._isUpdated;
            }

            private set
            {
                this._isUpdated = value;
                this.RaisePropertyChanged("IsUpdated");
            }
        }

        /// <summary>
        /// Gets the next service date.
        /// </summary>
        public DateTime NextServiceDate { get; private set; } = DateTime.Now;

        /// <summary>
        /// Gets the last service date.
        /// </summary>
        public DateTime LastServiceDate { get; private set; } = DateTime.Now;

        # endregion

        private string LastServiceDateString = string.Empty;

        private string NextServiceDateString = string.Empty;

        # region constructors/destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="HomeBaseActivity" /> class.
        /// </summary>
        /// <param name="core">Core instance.</param>
        /// <param name="deviceCommunication">IDeviceCommunication instance.</param>
        /// <param name="recordService">IRecordService instance.</param>
        /// <exception cref="ArgumentNullException">Thrown when one of these is null:
        /// core or deviceConnection or recordService.</exception>
        public HomeBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            if (deviceCommunication == null)
            {
                throw new ArgumentNullException("deviceCommunication");
            }

            if (recordService == null)
            {
                throw new ArgumentNullException("recordService");
            }

            this._core = core;
            // Assigning the handler replaces any closing handler already set on the shared
            // context. On close it writes a disconnect record, but only while the core is still
            // connected.
            this._core.Context.ClosingHandler = this.ClosingHandler;
            this._deviceCommunication = deviceCommunication;
            this._recordService = recordService;
            // The device is read from the context here and again on every content update.
            // ModelDesignationIsOk compares against the most recently read value.
            this._dsmDevice = core.Context?.DsmDevice;
        }

        # endregion

        # region core event handlers

        private async Task ClosingHandler(System.Threading.CancellationToken cancellationToken)
        {
            if (this._core.CoreState == CoreState.Connected)
            {
                this.CreateRecord("Base:Disconnect");
            }
            // Nothing is awaited above, so an already completed task is awaited to keep the async
            // signature.
            await Task.FromResult(0);
        }

        /// <summary>
        /// On core state change handler which update the view states.
        /// </summary>
        /// <param name="sender">Sending object.</param>
        /// <param name="e">Passed event argument.</param>
        private async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            // This is an async void event handler. An exception escaping it could not be observed
            // by the raiser, so everything is caught and logged here.
            try
            {
                await this.CheckCoreState();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Core state change handler which update the view states.
        /// </summary>
        /// <returns>A <see cref="Task"/>.</returns>
        private async Task CheckCoreState()
        {
            if (this._core.CoreState == CoreState.Connected)
            {
                try
                {
                    await this.UpdateContent(this.CancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    this.IsUpdated = false;
                    Logger.Error("Updating content threw an exception", ex);
                }
            }

            // Raised whether or not the core is connected, so the view also refreshes on
            // disconnect.
            this.RaisePropertyChanged("IsConnected");
        }

        # endregion

        # region virtual members overrides

        /// <param name="cancellationToken">A CancellationToken to observe while waiting for the task to complete.</param>
        /// <returns>A <see cref="Task"/>.</returns>
        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Subscribing before the first update means a state change during that update still
            // triggers a refresh. OnDeactivate removes the handler again, so reactivation never
            // stacks duplicate subscriptions.
            this._core.CoreStateChanged += this._core_CoreStateChanged;

            try
            {
                // A failure here is only logged. The view stays up with IsUpdated set to false.
                if (this._core.CoreState == CoreState.Connected)
                {
                    await this.UpdateContent(cancellationToken);
                }
            }
            catch (Exception ex)
            {
                this.IsUpdated = false;
                Logger.Error("Updating content threw an exception", ex);
            }
        }

        /// <summary>
        /// Called when this activity is deactivated.
        /// </summary>
        protected override void OnDeactivate()
        {
            // Must mirror the subscription in OnActivateAsync, or each activation would add
            // another handler.
            this._core.CoreStateChanged -= this._core_CoreStateChanged;
        }

        /// <summary>
        /// Updates view related values.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token to cancel the processing.</param>
        /// <returns>A task.</returns>
        public async Task UpdateContent(System.Threading.CancellationToken cancellationToken)
        {
            Logger.Debug("Starting home activity content update");
            try
            {
                // The instrument info is fetched first because CreateRecord reads Family,
                // Interface, Type and ModuleInfos from it. The reads run one after another. If one
                // throws, the values read before it are already replaced and the ones after keep
                // their previous values.
                this.InstrumentInfo = await this._deviceCommunication.GetInstrumentInfoAsync(cancellationToken);
                this._dsmDevice = this._core.Context?.DsmDevice;
                // The awaited object must be a boxed int. Any other boxed type throws
                // InvalidCastException, which the catch below does not handle, so it reaches the
                // caller. The connect record is then not written on that pass.
                this.FilterInitialization = (int)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.FilterInitializationPropertyAddress);
                this.GratingInitialization = (int)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.GratingInitializationPropertyAddress);
                this.WavelengthCalibration = (int)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.WavelengthCalibrationPropertyAddress);
                this.LightSourceInitialization = (int)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.LightSourceInitializationPropertyAddress);

                // The raw string is kept next to the parsed date.
                this.LastServiceDateString = (string)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.LastServiceDatePropertyAddress);
                // The string must match exactly, for example "2021-06-30 14:05:00", in the
                // invariant culture. Any other layout, or null, throws and leaves the remaining
                // properties unchanged.
                this.LastServiceDate = DateTime.ParseExact(this.LastServiceDateString, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                
                this.NextServiceDateString = (string)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.NextServiceDatePropertyAddress);
                this.NextServiceDate = DateTime.ParseExact(this.NextServiceDateString, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                // The int is cast straight to the enum, so a number with no named member is kept
                // as is, without an error.
                this.LidStatus = (ELidStatus)(int)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.LidStatusPropertyAddress);
                this.BarcodeStatus = (EBarcodeStatus)(int)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.BarcodePropertyAddress);
                this.SampleHolderPosition = (string)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.SampleHolderPositionPropertyAddress);
                this.FilterPosition = (int)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.FilterPositionPropertyAddress);
                this.CurrentWavelength = (string)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.CurrentWavelengthPropertyAddress);
                this.CurrentSampleEnergy = (int)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.CurrentSampleEnergyPropertyAddress);
                this.CurrentReferenceEnergy = (int)await this._deviceCommunication.GetProperty(cancellationToken, OsmanthusConstants.CurrentReferenceEnergyPropertyAddress);

                this.IsUpdated = true;
            }
            catch (CommandFailedException)
            {
                try
                {
                    if (this._core.CoreState != CoreState.Idle)
                    {
                        await this._deviceCommunication.DisconnectAsync(cancellationToken);
                    }
                }
                catch (Exception) { }
                this.IsUpdated = false;
            }
            // This is also reached after a failed command, so the connect record can hold values
            // from an earlier or partial update. The flag limits it to one connect record per
            // instance.
            if (!this._connectRecordCreated)
            {
                // CreateRecord catches its own exceptions, so the flag is set even when no record
                // was actually written.
                this.CreateRecord("Base:Connect");
                this._connectRecordCreated = true;
            }
        }

        /// <summary>
        /// Create record with instrument section.
        /// </summary>
        /// <param name="taskName">Appending task name to record.</param>
        private void CreateRecord(string taskName)
        {
            // Every failure is caught and logged. For example, a null InstrumentInfo throws inside
            // the try, and no record is written.
            try
            {
                var recordTable = new FormattedResult();
                recordTable.AppendTitle(new Title { Key = "Balance:InstrumentTitle" });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Activities:Family", Value = this.InstrumentInfo.Family });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Activities:Interface", Value = this.InstrumentInfo.Interface });
                // The model type gets a status suffix, for example " (Status Pass)" when the type
                // matches the device model name.
                recordTable.AppendParameter(new TranslatableParameter { Key = "Activities:Type", Value = this.InstrumentInfo.Type + StatusFromBool(this.ModelDesignationIsOk) });

                recordTable.AppendTitle(new Title { Key = "Osmanthus:StatusAndStatistics" });
                // The last service date uses the current culture's short date pattern. Before any
                // successful read, it holds the construction time.
                recordTable.AppendParameter(new TranslatableParameter { Key = "Balance:LastServiceDate", Value = this.LastServiceDate.ToShortDateString() });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:FilterInitialization", Value = StatusFromInt(this.FilterInitialization) });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:GratingInitialization", Value = StatusFromInt(this.GratingInitialization) });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:WavelengthCalibration", Value = StatusFromInt(this.WavelengthCalibration) });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:LightSourceInitialization", Value = StatusFromInt(this.LightSourceInitialization) });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:LidStatus", Value = EnumToTranslatableKey.GetKey(this.LidStatus) });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:Barcode", Value = EnumToTranslatableKey.GetKey(this.BarcodeStatus) });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:SampleHolderPosition", Value = this.SampleHolderPosition });
                // Numeric values are turned into text with interpolation, which formats them using
                // the current culture.
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:FilterPosition", Value = $"{this.FilterPosition}" });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:CurrentWavelength", Value = this.CurrentWavelength });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:CurrentSampleEnergy", Value = $"{this.CurrentSampleEnergy}" });
                recordTable.AppendParameter(new TranslatableParameter { Key = "Osmanthus:CurrentReferenceEnergy", Value = $"{this.CurrentReferenceEnergy}" });

                recordTable.AppendTitle(new Title { Key = "Activities:Components" });
                recordTable.AppendTableHeader(new TableHeaderFixedEqualWidth { Keys = new[] { "Activities:Name", "Activities:SerialNumber", "Activities:SwVersion", "Activities:HwVersion" } });

                // One table row is added per module, in the order ModuleInfos returns them. The
                // columns match the four header keys above.
                foreach (var item in this.InstrumentInfo.ModuleInfos)
                {
                    recordTable.AppendTableRow(new TableRowFixedEqualWidth { Values = new[] { item.Name, item.SerialNumber, item.SoftwareVersion, item.HardwareVersion } });
                }

                // The record has to be started, filled and finished in this order. The class's
                // full type name identifies the source, and the task name is given only when
                // finishing.
                this._recordService.StartRecord(this.GetType().FullName);
                this._recordService.AppendPart(recordTable);
                this._recordService.FinishRecord(taskName);
            }
            catch (Exception ex)
            {
                Logger.Error("Record creation threw an exception", ex);
            }
        }

        /// <summary>
        /// Performs instrument reconnection.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token to cancel the processing.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task ReconnectAsync(System.Threading.CancellationToken cancellationToken)
        {
            await this._deviceCommunication.ReconnectAsync(cancellationToken);
        }

        # endregion

        /// <summary>
        /// Get status from boolean value.
        /// </summary>
        /// <param name="status">Input status from boolean.</param>
        /// <returns>Output text.</returns>
        private static string StatusFromBool(bool? status)
        {
            // A null input gives the N/A text.
            if (!status.HasValue)
            {
                return " (Status N/A)";
            }

            // The texts begin with a space because they are appended directly after the type
            // value.
            if (status == true)
            {
                return " (Status Pass)";
            }
            else
            {
                return " (Status Fail)";
            }
        }

        /// <summary>
        /// Get status from interger value.
        /// </summary>
        /// <param name="status">Input status from integer.</param>
        /// <returns>Output text.</returns>
        private static string StatusFromInt(int? status)
        {
            if (!status.HasValue)
            {
                return " (Status N/A)";
            }

            // Here 0 maps to Fail and 1 to Pass. Every other number, 2 included, gives Warning.
            if (status == 0)
            {
                return " (Status Fail)";
            }

            if (status == 1)
            {
                return " (Status Pass)";
            }

            return " (Status Warning)";
        }
    }
}
