/*
 * Shows a connected device's home page and writes a history record when the device connects and
 * when it closes. A change of the core's connection state calls CheckCoreState, and activating the
 * page calls UpdateContent directly. UpdateContent reads the instrument info, the two sections and
 * the service dates from the device. When IsUpdated is false, the next update re-reads everything.
 * CreateRecord turns the loaded data into one formatted record, so it depends on UpdateContent
 * having filled InstrumentInfo first. Event handlers are attached in OnInitializeAsync and
 * detached in OnDeactivate.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using ServiceInterface;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity
{
    /// <summary>
    /// Base class for the device home page, exposing the loaded data as properties that raise
    /// change notifications.
    /// </summary>
    public abstract class HomeBaseActivity : BaseActivity
    {
        private static readonly ILogger Logger = new Logger();

        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Set once the "Base:Connect" record has been written; nothing here resets it, so each
        /// instance writes that record at most once.
        /// </summary>
        private bool _connectRecordCreated;

        private IInstrumentInfo _instrumentInfo;
        public override string Name => "";

        private bool _isUpdated;
        public readonly IStatusAndStatisticsBase StatusAndStatistics;
        public readonly ISystemBaseOverview SystemOverviewSection;
        
        /// <summary>
        /// Computed on each read; its change notification comes only from CheckCoreState.
        /// </summary>
        public bool IsConnected => this._core.CoreState == CoreState.Connected;
        private IDsmDevice _dsmDevice { get; set; }
        /// <summary>
        /// Null when either the instrument info or the DSM device is missing, otherwise a
        /// case-sensitive string comparison. For example, a DSM model "X Base" is trimmed to "X" in
        /// the constructor and matches an instrument type "X".
        /// </summary>
        public bool? ModelDesignationIsOk => this.InstrumentInfo == null || this._dsmDevice == null
            ? (bool?) null
            : this.InstrumentInfo.Type == this._dsmDevice.ModelName;
        public IInstrumentInfo InstrumentInfo
        {
            get
            {
                return this._instrumentInfo;
            }
            set
            {
                this._instrumentInfo = value;
                this.RaisePropertyChanged(nameof(InstrumentInfo));
            }
        }

        public bool IsUpdated
        {
            get
            {
                return this._isUpdated;
            }
            private set
            {
                this._isUpdated = value;
                this.RaisePropertyChanged(nameof(IsUpdated));
            }
        }

        /// <summary>
        /// These hold the local time of construction until UpdateContent replaces them with the
        /// values read from the device.
        /// </summary>
        public DateTime NextServiceDate { get; private set; } = DateTime.Now;
        public DateTime LastServiceDate { get; private set; } = DateTime.Now;

        public HomeBaseActivity(
            IStatusAndStatisticsBase statusAndStatistics,
            ISystemBaseOverview systemOverview,
            ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService)
        {
            // All five dependencies are checked before any are stored or hooked up, so a failed
            // construction leaves the core's closing handler unchanged.
            if(core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if(deviceCommunication == null)
            {
                throw new ArgumentNullException(nameof(deviceCommunication));
            }

            if(recordService == null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }

            if(statusAndStatistics == null)
            {
                throw new ArgumentNullException(nameof(statusAndStatistics));
            }

            if(systemOverview == null)
            {
                throw new ArgumentNullException(nameof(systemOverview));
            }

            this._core = core;
            // The core calls this on close, so a still-connected device gets a "Base:Disconnect"
            // record.
            this._core.Context.ClosingHandler = ClosingHandler;
            this._deviceCommunication = deviceCommunication;

            this._recordService = recordService;
            this.StatusAndStatistics = statusAndStatistics;
            // Any property change on the statistics object is passed on as a change notification
            // from this activity.
            this.StatusAndStatistics.PropertyChanged +=
                new PropertyChangedEventHandler(this.StatusAndStatistics_PropertyChanged);
            this.SystemOverviewSection = systemOverview;
            this._dsmDevice = core.Context?.DsmDevice;
            
            if (this._dsmDevice != null)
            {
                // Removes every " Base" from the DSM model name, so that it can be compared with
                // InstrumentInfo.Type in ModelDesignationIsOk.
                this._dsmDevice.ModelName = core.Context?.DsmDevice.ModelName.Replace(" Base", "");
            }

        }

        /// <summary>
        /// Ignores which property changed and raises one notification for every change.
        /// </summary>
        private void StatusAndStatistics_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(StatusAndStatistics_PropertyChanged));
        }

        /// <summary>
        /// Writes a record only while the core reports Connected, because a disconnected device has
        /// nothing to report.
        /// </summary>
        private async Task ClosingHandler(CancellationToken cancellationToken)
        {
            if(this._core.CoreState == CoreState.Connected)
            {
                this.CreateRecord("Base:Disconnect");
            }

            await Task.FromResult(0);
        }

        /// <summary>
        /// Because this handler is async void, every exception is caught and logged here instead of
        /// escaping to the code that raised the event.
        /// </summary>
        private async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await this.CheckCoreState();
            }
            catch(Exception ex)
            {
                HomeBaseActivity.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Loads content only when connected and not yet updated. UpdateCoreState then runs after
        /// UpdateContent returns, including when UpdateContent has handled a CommandFailedException
        /// itself.
        /// </summary>
        private async Task CheckCoreState()
        {
            if(this._core.CoreState == CoreState.Connected)
            {
                try
                {
                    if(!this.IsUpdated)
                    {
                        await this.UpdateContent(this.CancellationTokenSource.Token);
                        this._core.UpdateCoreState();
                    }
                }
                catch(Exception ex)
                {
                    this.IsUpdated = false;
                    HomeBaseActivity.Logger.Error("Updating content threw an exception", ex);
                }
            }

            // Raised in every state, so bindings re-read IsConnected after both connects and
            // disconnects.
            this.RaisePropertyChanged(nameof(this.IsConnected));
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Subscribes to state changes so that a later connection triggers CheckCoreState.
            this._core.CoreStateChanged += this._core_CoreStateChanged;

            var state = this._core.CoreState;

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                if(this._core.CoreState == CoreState.Connected)
                {
                    // Clearing the flag forces UpdateContent to re-read everything on each
                    // activation, instead of skipping because of an earlier load.
                    this.IsUpdated = false;
                    await this.UpdateContent(cancellationToken);
                }
            }
            catch(Exception ex)
            {
                this.IsUpdated = false;
                HomeBaseActivity.Logger.Error("Updating content threw an exception", ex);
            }
        }

        protected override void OnDeactivate()
        {
            // Detaches the handler added in OnInitializeAsync, so state changes no longer reach
            // this page after deactivation.
            this._core.CoreStateChanged -= this._core_CoreStateChanged;
        }

        /// <summary>
        /// Does nothing while IsUpdated is true. A CommandFailedException triggers a disconnect and
        /// clears IsUpdated, while any other exception propagates to the caller. The connect record
        /// is attempted after the load in every case that does not throw.
        /// </summary>
        public virtual async Task UpdateContent(CancellationToken cancellationToken)
        {
            HomeBaseActivity.Logger.Debug("Starting home activity content update");
            try
            {
                if(!this.IsUpdated)
                {
                    // The last service date is written before it is read back, so the
                    // LastServiceDate read below reflects that write.
                    await this.UpdateLastServiceDate(cancellationToken);
                    this.InstrumentInfo = await this._deviceCommunication.GetInstrumentInfoAsync(cancellationToken);
                    await this.StatusAndStatistics.Initialize(cancellationToken);
                    await this.SystemOverviewSection.Initialize(cancellationToken);
                    // The cast requires the property to arrive as a boxed DateTime; any other type
                    // throws InvalidCastException.
                    this.LastServiceDate = (DateTime) await this._deviceCommunication.GetProperty(
                                               cancellationToken,
                                               AquariusConstants.LastServiceDatePropertyAddress);
                    this.NextServiceDate = (DateTime) await this._deviceCommunication.GetProperty(
                                               cancellationToken,
                                               AquariusConstants.NextServiceDatePropertyAddress);
                    // Set only after every read has succeeded, so a partial load is repeated next
                    // time.
                    this.IsUpdated = true;
                }
            }
            catch(CommandFailedException)
            {
                try
                {
                    // No disconnect is requested while the core is already disconnecting, and
                    // errors from the disconnect itself are discarded.
                    if(this._core.CoreState != CoreState.Disconnecting)
                    {
                        await this._deviceCommunication.DisconnectAsync(cancellationToken);
                    }
                }
                catch(Exception)
                {
                }
                finally
                {
                    // Cleared whether or not the disconnect succeeded.
                    this.IsUpdated = false;
                }
            }

            // Depends only on InstrumentInfo, not on IsUpdated. If GetInstrumentInfoAsync succeeds
            // but a section's Initialize throws CommandFailedException, the connect record is
            // still written, using the data loaded so far.
            if(!this._connectRecordCreated && this.InstrumentInfo != null)
            {
                this.CreateRecord("Base:Connect");
                this._connectRecordCreated = true;
            }
        }

        /// <summary>
        /// Compares dates only, in UTC. If the device holds yesterday's date, today's UTC date and
        /// time are written; if it already holds any time today, nothing is written.
        /// </summary>
        private async Task UpdateLastServiceDate(CancellationToken cancellationToken)
        {
            DateTime lastServiceDate =
                (DateTime) await this._deviceCommunication.GetProperty(
                    cancellationToken,
                    AquariusConstants.LastServiceDatePropertyAddress);

            if(lastServiceDate.Date != DateTime.UtcNow.Date)
            {
                await this._deviceCommunication.SetProperty(
                    cancellationToken,
                    AquariusConstants.LastServiceDatePropertyAddress,
                    DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Builds one record in this order: instrument header, status counters, system overview
        /// table and components table. It then starts, fills and finishes the record on the record
        /// service. Any exception, including one caused by a null InstrumentInfo, is logged, and
        /// the exception does not reach the caller.
        /// </summary>
        private void CreateRecord(string taskName)
        {
            try
            {
                FormattedResult part = new FormattedResult();
                part.AppendTitle(new Title {Key = "Balance:InstrumentTitle"});
                part.AppendParameter(new TranslatableParameter
                {
                    Key = taskName,
                    Value = this.InstrumentInfo.Name
                });
                part.AppendParameter(new TranslatableParameter
                {
                    Key = "Activities:Family",
                    Value = this.InstrumentInfo.Family
                });
                part.AppendParameter(new TranslatableParameter
                {
                    Key = "Activities:Interface",
                    Value = this.InstrumentInfo.Interface
                });
                // Appends the model check to the type, for example a type "T1" with a failed check
                // becomes "T1 (Status Fail)".
                part.AppendParameter(
                    new TranslatableParameter
                    {
                        Key = "Activities:Type",
                        Value = this.InstrumentInfo.Type + StatusFromBool(ModelDesignationIsOk)
                    });
                part.AppendParameter(new TranslatableParameter
                {
                    Key = "Balance:LastServiceDate",
                    Value = this.LastServiceDate.ToShortDateString()
                });
                part.AppendParameter(new TranslatableParameter
                {
                    Key = "Balance:NextServiceDate",
                    Value = this.NextServiceDate.ToShortDateString()
                });

                part.AppendTitle(new Title {Key = "Osmanthus:StatusAndStatistics"});
                // Writes one block per counter list: a module line, one line per property, and an
                // empty line that separates the blocks.
                foreach (IDevicePropertiesList deviceProperty in this.StatusAndStatistics.CountersList)
                {
                    // The serial number is shown only when the module name contains it, for
                    // example name "Pump 123" with serial "123" gives "123"; otherwise the value
                    // is empty.
                    part.AppendParameter(new ModuleNameSerialNumberParameter()
                    {
                        Key = deviceProperty.NameKey,
                        Value = deviceProperty.Name.Contains(deviceProperty.ModuleData.SerialNumber)
                            ? deviceProperty.ModuleData.SerialNumber
                            : ""
                    });
                    foreach (SingleStringBaseDeviceProperty deviceProperty2 in deviceProperty.List)
                    {
                        // A null current value is written as the "not readable" text instead.
                        part.AppendParameter(new TranslatableParameter()
                        {
                            Key = deviceProperty2.PropertyNameKey,
                            Value = deviceProperty2.CurrentValue ?? CommonBaseClassesText.NotReadable
                        });
                    }

                    part.AppendParameter(new TranslatableParameter()
                    {
                        Key = "",
                        Value = ""
                    });
                }

                part.AppendTitle(new Title {Key = "Aquarius:Systemoverview"});
                // The first column header is blank to line up with the blank first cell of each
                // row below.
                part.AppendTableHeader(new TableHeaderFixedEqualWidth
                {
                    Keys = new[]
                    {
                        "   ",
                        "Aquarius:Model",
                        "Aquarius:SerialNumber",
                        "Aquarius:InSystem",
                        "Aquarius:Connected",
                        "Aquarius:InDsmDeviceList"
                    }
                });

                foreach(IModuleList modules in this.SystemOverviewSection.AquariusDevices.Modules)
                {
                    // Each module group gets a heading line with an empty value before its rows.
                    part.AppendParameter(new TranslatableParameter {Key = modules.Name, Value = ""});
                    
                    foreach(IAquariusModule module in modules.Items)
                    {
                        part.AppendTableRow(new TableRowFixedEqualWidth
                        {
                            Values = new[]
                            {
                                "   ",
                                module.ModelName,
                                module.SerialNumber,
                                module.IsInSystem
                                    ? "Aquarius:Ok"
                                    : "Aquarius:NotOk",
                                module.IsConnected
                                    ? "Aquarius:Yes"
                                    : "Aquarius:No",
                                module.IsInDsm
                                    ? "Aquarius:Yes"
                                    : "Aquarius:No"
                            }
                        });
                    }
                }

                part.AppendTitle(new Title {Key = "Activities:Components"});
                part.AppendTableHeader(new TableHeaderFixedEqualWidth
                {
                    Keys = new[]
                    {
                        "Activities:Name",
                        "Activities:SerialNumber",
                        "Activities:SwVersion",
                        "Activities:HwVersion"
                    }
                });

                // One table row per module reported in the instrument info.
                foreach(IModuleInfo module in this.InstrumentInfo.ModuleInfos)
                {
                    part.AppendTableRow(new TableRowFixedEqualWidth
                    {
                        Values = new[]
                        {
                            module.Name,
                            module.SerialNumber,
                            module.SoftwareVersion,
                            module.HardwareVersion
                        }
                    });
                }

                // The record is opened under this concrete type's full name and finished under the
                // task name passed in.
                this._recordService.StartRecord(this.GetType().FullName);
                this._recordService.AppendPart(part);
                this._recordService.FinishRecord(taskName);
            }
            catch(Exception ex)
            {
                HomeBaseActivity.Logger.Error("Record creation threw an exception", ex);
            }
        }

        /// <summary>
        /// Passes the reconnect through to the device communication without changing any cached
        /// state.
        /// </summary>
        public async Task ReconnectAsync(CancellationToken cancellationToken)
        {
            await this._deviceCommunication.ReconnectAsync(cancellationToken);
        }
        /// <summary>
        /// Maps null, true and false to the suffixes N/A, Pass and Fail, each with a leading space.
        /// </summary>
        private static string StatusFromBool(bool? status)
        {
            if (status == null)
                return " (Status N/A)";
            return status == true
                ? " (Status Pass)"
                : " (Status Fail)";
        }
    }
}
