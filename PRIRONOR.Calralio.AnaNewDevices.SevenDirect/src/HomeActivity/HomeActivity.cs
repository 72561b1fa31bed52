/*
 * Home activity that reads the connected instrument's info over device communication. It exposes
 * that info and the connection state for binding, and writes Connect and Disconnect records of the
 * instrument data. Activation attaches a handler to the core's state changes and deactivation
 * removes it. While attached, a change to Connected runs UpdateContent, which fetches
 * InstrumentInfo, refreshes the DSM device and sets IsUpdated, and disconnects if a command fails.
 * Initialization checks the main processor's software version. The closing handler set in the
 * constructor writes a Disconnect record if the core is still connected.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Logging;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Workflow;
using ServiceInterface;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.HomeActivity
{
	/// <summary>
	/// The home activity shows the information of the connected instrument.
	/// </summary>
	public class HomeActivity : Calralio.Activity.BaseActivity
	{
		private static readonly ILogger Logger = new Logger();

		private readonly ICore _core;
	    private readonly PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.IDeviceCommunication _deviceCommunication;
		private readonly IRecordService _recordService;

	    /// <summary>
	    /// Set after the first Connect record, so UpdateContent writes that record once per
	    /// instance however often it runs.
	    /// </summary>
	    private bool _connectRecordCreated;

	    private IInstrumentInfo _instrumentInfo;

	    private bool _isUpdated;

	    /// <summary>
        /// The activity name
        /// </summary>
	    public override string Name => "";

		/// <summary>
		/// Returns if the core management is connected or not
		/// </summary>
		public bool IsConnected { get { return _core.CoreState == CoreState.Connected; } }

	    /// <summary>
	    /// Read from the core context in the constructor and again on each successful update; it
	    /// may be null.
	    /// </summary>
	    private IDsmDevice _dsmDevice { get; set; }

	    public bool? ModelDesignationIsOk
	    {
	        get
	        {
	            if (InstrumentInfo == null) return null;
	            // Gives true when the reported type equals the DSM model name. With no DSM device
	            // the comparison is against null, so a non-null type gives false. Null means no
	            // instrument info has been read yet.
	            return InstrumentInfo.Type == _dsmDevice?.ModelName;
	        }
	    }

	    public IInstrumentInfo InstrumentInfo
	    {
	        get { return _instrumentInfo; }
	        set
	        {
	            _instrumentInfo = value;
	            // Any notification from this activity makes HomeActivityViewModel re-raise all of
	            // its properties and re-check ReconnectCommand.
	            RaisePropertyChanged();
	        }
	    }

	    public bool IsUpdated
	    {
	        get { return _isUpdated; }
	        private set
	        {
	            _isUpdated = value;
	            RaisePropertyChanged();
	        }
	    }

	    /// <summary>
		/// Activity constructor
		/// </summary>
		public HomeActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
		{
			if (core == null) throw new ArgumentNullException(nameof(core));
		    if (deviceCommunication == null) throw new ArgumentNullException(nameof(deviceCommunication));
		    if (recordService == null) throw new ArgumentNullException(nameof(recordService));

			_core = core;
		    // Unlike the state-change handler, the closing handler is not tied to activation; it
		    // is set once here.
		    _core.Context.ClosingHandler = ClosingHandler;
            _deviceCommunication = deviceCommunication;
			_recordService = recordService;
		    _dsmDevice = core.Context?.DsmDevice;
		}

		private async Task ClosingHandler(CancellationToken cancellationToken)
		{
            // Only a connected core gets a Disconnect record, built from the last InstrumentInfo
            // read.
            if (_core.CoreState == CoreState.Connected)
			{
				CreateRecord("Base:Disconnect");
			}
			// Awaits a completed task so the method fits the async handler signature without doing
			// any asynchronous work.
			await Task.FromResult(0);
		}

		private async void _core_CoreStateChanged(object sender, EventArgs e)
		{
			// In this async void event handler, exceptions are caught and logged here because the
			// code raising the event can't observe them.
			try
			{
				await CheckCoreState();
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		private async Task CheckCoreState()
		{
			if (_core.CoreState == CoreState.Connected)
			{
				try
				{
					// Uses the activity's own CancellationTokenSource token, because the event
					// passes no token.
					await UpdateContent(CancellationTokenSource.Token);
				}
				catch (Exception ex)
				{
					IsUpdated = false;
					Logger.Error("Updating content threw an exception", ex);
				}
			}

			// Raised on every state change, connected or not, so IsConnected bindings and the view
			// model's CanReconnect check are re-evaluated.
			RaisePropertyChanged("IsConnected");
		}

		/// <summary>
		/// Method is called by framework to initialize activity. This calls the base workflow class methods.
		/// </summary>
		protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
		{
            try
            {
                var instrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(cancellationToken);
                var serialNumber = await _deviceCommunication.GetProperty(cancellationToken, SevenDirectConstants.SerialNumberPropertyAddress);

                // Picks the module whose serial number matches the device's serial-number property
                // and reads that module's software version. First throws when no module matches,
                // and so does a version string that Version can't parse. The empty catch swallows
                // both, along with failed reads, and the exclusion list is then left unchanged.
                var softwareVersionMainProcessor = instrumentInfo.ModuleInfos.First(x => x.SerialNumber == (string)serialNumber).SoftwareVersion;
                var minimumAcceptedVersion = new Version("1.0.2");
                var currentDeviceVersion = new Version(softwareVersionMainProcessor);

                // Version compares part by part. For example, 1.0.1 is below 1.0.2 and gets the
                // exclusion, while 1.0.10 is above 1.0.2 and leaves the list unchanged.
                if (currentDeviceVersion.CompareTo(minimumAcceptedVersion) < 0)
                {
                    // Existing exclusions are cleared first, so afterwards ServiceDateTitle is the
                    // only exclusion.
                    _core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                    _core.Context.DeviceInfoExclusionList.AddExclusion(PRIRONOR.Calralio.Balance.Properties.Text.ServiceDateTitle);
                }
            }
            catch (Exception) { }
		}

        /// <summary>
		/// Method is called by framework to activate activity. This calls the base workflow class methods.
		/// </summary>
		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
		    // Each activation must be matched by OnDeactivate; otherwise the handler is attached
		    // twice and each state change updates twice.
		    _core.CoreStateChanged += _core_CoreStateChanged;
	        try
	        {
	            // Content is read here only when the core is already connected; otherwise the
	            // state-change handler reads it once the core connects.
	            if (_core.CoreState == CoreState.Connected)
	            {
	                await UpdateContent(cancellationToken);
	            }
	        }
	        catch (Exception ex)
	        {
	            IsUpdated = false;
	            Logger.Error("Updating content threw an exception", ex);
	        }
        }

		/// <summary>
		/// Method is called by framework to deactivate activity. This calls the base workflow class methods.
		/// </summary>
		protected override void OnDeactivate()
		{
		    _core.CoreStateChanged -= _core_CoreStateChanged;
        }

		/// <summary>
		/// Update the content
		/// </summary>
		public async Task UpdateContent(CancellationToken cancellationToken)
		{
			Logger.Debug("Starting home activity content update");

			try
			{
				// Instrument info and DSM device are refreshed together, so ModelDesignationIsOk
				// compares values from the same update.
				InstrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(cancellationToken);
				_dsmDevice = _core.Context?.DsmDevice;
				IsUpdated = true;
			}
			catch (CommandFailedException)
			{
				try
				{
					// A failed command drops the connection unless the core is already
					// disconnected, and errors from disconnecting are ignored. Exceptions other
					// than CommandFailedException are not caught here and reach the caller.
					if (_core.CoreState != CoreState.Disconnected)
					{
						await _deviceCommunication.DisconnectAsync(cancellationToken);
					}
				}
				catch (Exception)
				{
				    //maybe the device is not connected at all
				}

				// InstrumentInfo keeps whatever value it held before.
				IsUpdated = false;
			}

			// Runs after both success and CommandFailedException, so the Connect record is written
			// even when the first read fails.
			if (!_connectRecordCreated)
			{
				CreateRecord("Base:Connect");
				_connectRecordCreated = true;
			}
		}

        /// <summary>
        /// Builds a formatted result with the instrument's name, family, interface and
        /// status-tagged type, then one table row per module, and stores it as one record finished
        /// under taskName. Any exception, including one from a null InstrumentInfo, is logged
        /// instead of propagating.
        /// </summary>
        private void CreateRecord(string taskName)
        {
            try
            {
                var formatted = new FormattedResult();
                formatted.AppendTitle(new Title { Key = "Balance:InstrumentTitle" });
                formatted.AppendParameter(new TranslatableParameter { Key = "Activities:Name", Value = InstrumentInfo.Name });
                formatted.AppendParameter(new TranslatableParameter { Key = "Activities:Family", Value = InstrumentInfo.Family });
                formatted.AppendParameter(new TranslatableParameter { Key = "Activities:Interface", Value = InstrumentInfo.Interface });
                // For example, a type that matches the DSM model name is written with " (Status
                // Pass)" appended.
                formatted.AppendParameter(new TranslatableParameter { Key = "Activities:Type", Value = InstrumentInfo.Type + StatusFromBool(ModelDesignationIsOk) });

            formatted.AppendTitle(new Title { Key = "Activities:Components" });
            formatted.AppendTableHeader(new TableHeaderFixedEqualWidth{Keys = new[] { "Activities:Name", "Activities:SerialNumber", "Activities:SwVersion", "Activities:HwVersion"}});

            foreach (IModuleInfo module in InstrumentInfo.ModuleInfos)
            {
                formatted.AppendTableRow(new TableRowFixedEqualWidth { Values = new[] { module.Name, module.SerialNumber, module.SoftwareVersion, module.HardwareVersion} });
            }

            // The record is started under this class's full name and finished under the task name,
            // either Base:Connect or Base:Disconnect.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(formatted);
            _recordService.FinishRecord(taskName);
            }
            catch (Exception ex)
            {
                Logger.Error("Record creation threw an exception", ex);
            }
		}

		/// <summary>
		/// Failures propagate to the caller; HomeActivityViewModel.Reconnect shows them as status
		/// text.
		/// </summary>
		public async Task ReconnectAsync(CancellationToken cancellationToken)
		{
			await _deviceCommunication.ReconnectAsync(cancellationToken);
		}

		private string StatusFromBool(bool? status)
		{
            // Null gives N/A, true gives Pass and false gives Fail. The text starts with a space
            // so it can be appended straight to the type.
            if (status == null) return " (Status N/A)";
			return status == true ? " (Status Pass)" : " (Status Fail)";
		}
	}
}
