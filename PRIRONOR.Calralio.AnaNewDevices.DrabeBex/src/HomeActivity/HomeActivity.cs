/*
 * Builds the home screen for a connected instrument. Activation subscribes to core state changes
 * and reads the device's last error, resetting the mechanics first if one is reported. It then
 * calls UpdateContent, which asks the device for its boards, options, service dates, diagnostics
 * and counters. From these it builds a menu exclusion list, the main and optional device lists and
 * the statistics rows, and writes a "Base:Connect" record once per instance. OnActivatedAsync
 * opens an error dialog from the texts stored in LastError. A device-missing notification
 * disconnects the core, and the closing handler unsubscribes and writes a "Base:Disconnect"
 * record. LastError is created in OnInitializeAsync and read by both activation methods, so
 * initialization has to run before them.
 */
using jalraRio;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity
{
    /// <summary>
    /// Only some setters here call RaisePropertyChanged (ShowErrorDialog, InstrumentInfo,
    /// IsUpdated, LastError); the plain auto-properties change without notifying, so a view sees
    /// their new values only when it reads them again.
    /// </summary>
    public class HomeActivity : BaseActivity
    {
        #region Class Properties

        /// <summary>
        /// Static, so every instance of this activity shares the same logger.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        
        /// <summary>
        /// Backing field for ShowErrorDialog; the property setter raises the change notification.
        /// </summary>
        private bool showErrorDialog = false;
        private readonly ICore _core;
        private readonly IRecordService _recordService;
        private readonly IDrabeBexCommunication _drabeBexCommunication;

        /// <summary>
        /// Set to true after the first connect record is attempted; nothing in this class sets it
        /// back to false, so later UpdateContent calls on the same instance write no further
        /// connect record.
        /// </summary>
        private bool _connectRecordCreated;
        /// <summary>
        /// True only after UpdateContent has run to its end. It is cleared at the start of
        /// UpdateContent, on CommandFailedException and in OnDeactivate, and read by the error
        /// handler to decide whether RemoveMenu must run before disconnecting.
        /// </summary>
        private bool _isUpdated;
        private DrabeBexInstrumentInfo instrumentInfo;
        private IDrabeBexTestError lastError;

        public override string Name => string.Empty;

        /// <summary>
        /// Computed on each read and has no notification of its own; CheckCoreState raises the
        /// change for it.
        /// </summary>
        public bool IsConnected => _core.CoreState == CoreState.Connected;

        /// <summary>
        /// Filled by UpdateContent from device queries, or from the model name in the fallback
        /// branch of OnActivateAsync.
        /// </summary>
        public bool HasKfBoard { get; set; }
        public bool HasPxBoard { get; set; }
        public bool HasRackDrive { get; set; }

        public bool ShowErrorDialog
        {
            get { return showErrorDialog; }
            set
            {
                showErrorDialog = value;
                RaisePropertyChanged(nameof(ShowErrorDialog));
            }
        }

        /// <summary>
        /// Stays null until UpdateContent runs; after that it always holds a value, because parse
        /// failures fall back to 01.01.1970. CreateRecord skips the line while it is null.
        /// </summary>
        public DateTime? LastServiceDate { get; protected set; }
        public DateTime? NextServiceDate { get; set; }
        public string BeakerHeight { get; set; }
        public string RackType { get; set; }
        /// <summary>
        /// Built in OnActivatedAsync and assigned before ShowErrorDialog is set, so a listener to
        /// that change reads the new text.
        /// </summary>
        public string ConcatedErrorMsg { get; set; }
        /// <summary>
        /// These counters are private and are used only to fill rows of PxDeviceStatistics in
        /// UpdateContent.
        /// </summary>
        private int OperatingHours { get; set; }
        public int RackRows { get; set; }
        private int NrOfArmCycles { get; set; }
        private int NrOfLiftCycles { get; set; }
        private int NrOfRackMovements { get; set; }

        /// <summary>
        /// Filled from the diagnostics results in UpdateContent. CreateRecord writes type and
        /// orientation for a tower only when its Has flag is true.
        /// </summary>
        public bool HasTowerA { get; set; }
        public bool HasTowerB { get; set; }
        public string TowerAType { get; set; }
        public string TowerBType { get; set; }
        public string TowerAOrientation { get; set; }
        public string TowerBOrientation { get; set; }
        public string ServiceTechnicianName { get; set; }

        /// <summary>
        /// Null until UpdateContent has fetched it. CreateRecord reads its members directly, so a
        /// record made before that fails and is logged by CreateRecord's catch.
        /// </summary>
        public DrabeBexInstrumentInfo InstrumentInfo
        {
            get
            {
                return instrumentInfo;
            }
            set
            {
                instrumentInfo = value;
                RaisePropertyChanged(nameof(InstrumentInfo));
            }
        }

        public bool IsUpdated
        {
            get
            {
                return _isUpdated;
            }
            private set
            {
                _isUpdated = value;
                RaisePropertyChanged(nameof(IsUpdated));
            }
        }


        /// <summary>
        /// ItemText2 holds the error code as text. Empty or "0" means there is nothing to show, and
        /// ItemText3 to ItemText5 hold message, source and detail.
        /// </summary>
        public IDrabeBexTestError LastError
        {
            get => lastError;
            set
            {
                lastError = value;
                RaisePropertyChanged(nameof(LastError));
            }
        }

        /// <summary>
        /// Handles error notifications from the device connection. The disconnect runs in Task.Run
        /// without being awaited, so the raiser of the event is not held up by it.
        /// </summary>
        private void OnevtDrabeBexErrorNotifReceived(object sender, DrabeBexError e)
        {
            // The current activity is compared by its type name as a string, so renaming that
            // class would change when this handler disconnects.
            if (e.errorCode == 410 && _core.GetActActivity().GetType().Name != "DeviceTypeRackTypeActivity") // if the errorCode is 410: Device missing, disconnect.  
            {
                try
                {
                    Task.Run(async () =>
                    {
                        // Checked again inside the task, because the state can change between the
                        // notification and the moment the task runs.
                        if (_core.CoreState == CoreState.Connected)
                        {
                            // When UpdateContent has finished, its exclusions are replaced by the
                            // reduced menu of RemoveMenu before the core disconnects.
                            if (IsUpdated)
                                RemoveMenu();

                            // Uses the activity's own CancellationTokenSource, since no caller
                            // token exists in an event handler.
                            await _core.DisconnectAsync(CancellationTokenSource.Token);
                        }
                    });
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion Class Properties
        /// <summary>
        /// Takes the core, the record service and the device communication, and registers
        /// ClosingHandler on the core context so the disconnect record can be written on close.
        /// </summary>
        public HomeActivity(ICore core, IRecordService recordService, IDrabeBexCommunication drabeBexCommunication) : base()
        {
            // Each dependency is checked before any field is set, so a failed construction leaves
            // no handler registered.
            if (core == null) throw new ArgumentNullException(nameof(core));
            if (recordService == null) throw new ArgumentNullException(nameof(recordService));
            if (drabeBexCommunication == null) throw new ArgumentNullException(nameof(drabeBexCommunication));
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _core.Context.ClosingHandler = ClosingHandler;
            _recordService = recordService;
        }

        /// <summary>
        /// Runs when the context closes. It unsubscribes the error notification added in
        /// OnInitializeAsync and writes the disconnect record only while still connected. Like
        /// the subscription step, this handler checks GetDrabeBexConnection() for null.
        /// </summary>
        private async Task ClosingHandler(CancellationToken cancellationToken)
        {
            if (_drabeBexCommunication.GetDrabeBexConnection() != null)
                _drabeBexCommunication.GetDrabeBexConnection().GetJalraRio().evtDrabeBexErrorNotifReceived -= OnevtDrabeBexErrorNotifReceived;

            // Written only while still connected, using whatever values the last UpdateContent
            // left in the properties.
            if (_core.CoreState == CoreState.Connected)
                CreateRecord("Base:Disconnect");
            // Awaits an already completed task; the method does no asynchronous work of its own.
            await Task.FromResult(0);
        }

        /// <summary>
        /// An async void event handler: exceptions cannot reach the raiser of the event, so they
        /// are logged here.
        /// </summary>
        private async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await CheckCoreState();
                await Task.FromResult(0);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Only raises the IsConnected change; the awaited completed task makes it finish
        /// synchronously.
        /// </summary>
        private async Task CheckCoreState()
        {
            await Task.FromResult(0);
            RaisePropertyChanged(nameof(IsConnected));
        }

        /// <summary>
        /// A new, empty LastError is created on every initialization, so the error texts from an
        /// earlier run do not carry over. The error notification is hooked only if a connection
        /// already exists at this point.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            LastError = new DrabeBexTestError();
            if (_drabeBexCommunication.GetDrabeBexConnection() != null)
                _drabeBexCommunication.GetDrabeBexConnection().GetJalraRio().evtDrabeBexErrorNotifReceived += OnevtDrabeBexErrorNotifReceived;

            await base.OnInitializeAsync(cancellationToken);
        }
        /// <summary>
        /// Appends rows to MainDeviceStatusList and OptionalDeviceStatusList but never clears them;
        /// UpdateContent clears both before calling it. The probes run one after another, and the
        /// row order follows the order of the calls. It uses the activity's token, not the one
        /// passed to UpdateContent.
        /// </summary>
        private async Task GetDevices()
        {
            DrabeBexHWDetectionResults devices = await _drabeBexCommunication.HwDetectionCheck(CancellationTokenSource.Token);
            foreach (var device in devices.componentList)
            {
                // Each detected component becomes a row whose label is the key's description and
                // whose status text comes from GetDescription.
                var deviceStatus = new DeviceStatusValue()
                {
                    DeviceStatusStrings = new KeyValuePair<string, string>(device.Key.GetDescription(), GetDescription(device.Value)),
                    StatusValue = device.Value
                };
                MainDeviceStatusList.Add(deviceStatus);
            }

            // The stirrers are probed in list order, and loopCounter gives the number in the
            // label. For example, if only the third entry is present, one row "Stirrer 3" is
            // added.
            List<EDrabeBexStirrer> stirrerList = new List<EDrabeBexStirrer> { EDrabeBexStirrer.eDrabeBexStirrer_Stirrer1, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer2, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer3, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer4, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer5, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer6 };
            int loopCounter = 1;
            foreach (var stirrer in stirrerList)
            {
                var isStirrerPresent = await _drabeBexCommunication.IsStirrerPresentAsync(CancellationTokenSource.Token, stirrer);
                if (isStirrerPresent)
                {
                    var deviceStatus = new DeviceStatusValue()
                    {
                        DeviceStatusStrings = new KeyValuePair<string, string>($"Stirrer {loopCounter.ToString()}", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                        StatusValue = EDrabeBexComponentStatus.optionalDetected
                    };
                    OptionalDeviceStatusList.Add(deviceStatus);
                }
                loopCounter++;
            }
            // Same pattern as the stirrers: the counter restarts at 1, so a present fifth pump
            // gives the row "Pump 5".
            List<EDrabeBexPump> pumpList = new List<EDrabeBexPump> { EDrabeBexPump.eDrabeBexPump_Pump1, EDrabeBexPump.eDrabeBexPump_Pump2, EDrabeBexPump.eDrabeBexPump_Pump3, EDrabeBexPump.eDrabeBexPump_Pump4, EDrabeBexPump.eDrabeBexPump_Pump5, EDrabeBexPump.eDrabeBexPump_Pump6 };
            loopCounter = 1;
            foreach (var pump in pumpList)
            {
                var isPumpPresent = await _drabeBexCommunication.IsNormalPumpPresentAsync(CancellationTokenSource.Token, pump);
                if (isPumpPresent)
                {
                    var deviceStatus = new DeviceStatusValue()
                    {
                        DeviceStatusStrings = new KeyValuePair<string, string>($"Pump {loopCounter.ToString()}", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                        StatusValue = EDrabeBexComponentStatus.optionalDetected
                    };
                    OptionalDeviceStatusList.Add(deviceStatus);
                }
                loopCounter++;
            }

            // The stop valve, heating tube and air pump are probed one at a time, and each adds a
            // single optional row only when present.
            var valve = await _drabeBexCommunication.IsStopValveKfAvailable(CancellationTokenSource.Token);
            if (valve)
            {
                var deviceStatus = new DeviceStatusValue()
                {
                    DeviceStatusStrings = new KeyValuePair<string, string>($"Stop valve ", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                    StatusValue = EDrabeBexComponentStatus.optionalDetected
                };
                OptionalDeviceStatusList.Add(deviceStatus);
            }

            var tube = await _drabeBexCommunication.IsHeatingTubeKfAvailable(CancellationTokenSource.Token);
            if (tube)
            {
                var deviceStatus = new DeviceStatusValue()
                {
                    DeviceStatusStrings = new KeyValuePair<string, string>($"Heating tube ", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                    StatusValue = EDrabeBexComponentStatus.optionalDetected
                };
                OptionalDeviceStatusList.Add(deviceStatus);
            }

            var isAirPumpAvailable = await _drabeBexCommunication.IsAirPumpKfAvailable(CancellationTokenSource.Token);
            if (isAirPumpAvailable)
            {
                var deviceStatus = new DeviceStatusValue()
                {
                    DeviceStatusStrings = new KeyValuePair<string, string>($"Air pump ", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                    StatusValue = EDrabeBexComponentStatus.optionalDetected
                };
                OptionalDeviceStatusList.Add(deviceStatus);
            }
            // Cover-ups are counted, not listed. If two of the four are present, one row "Cover up
            // (2)" is added; if none are present, no row is added.
            List<EDrabeBexCoverUp> coverList = new List<EDrabeBexCoverUp>
            {
                EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp1,
                EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp2,
                EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp3,
                EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp4
            };
            // Reset to 0 because the counter now counts the covers found instead of giving a
            // position.
            loopCounter = 0;

            foreach (var coverUp in coverList)
            {
                var cover = await _drabeBexCommunication.IsCoverUpPresent(CancellationTokenSource.Token, coverUp);
                if (cover)
                    loopCounter++;
            }

            if (loopCounter > 0)
            {
                var deviceStatus = new DeviceStatusValue()
                {
                    DeviceStatusStrings = new KeyValuePair<string, string>($"Cover up ({loopCounter.ToString()})", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                    StatusValue = EDrabeBexComponentStatus.optionalDetected
                };
                OptionalDeviceStatusList.Add(deviceStatus);
            }

            // Each of the four reader values is probed separately and, when present, gets its own
            // Outer or Inner row.
            var sReaderOuter = await _drabeBexCommunication.IsDataReaderPresent(CancellationTokenSource.Token, EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid1);
            if (sReaderOuter)
            {
                var deviceStatus = new DeviceStatusValue()
                {
                    DeviceStatusStrings = new KeyValuePair<string, string>($"SmartSample (Outer) ", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                    StatusValue = EDrabeBexComponentStatus.optionalDetected
                };
                OptionalDeviceStatusList.Add(deviceStatus);
            }
            var sReaderInner = await _drabeBexCommunication.IsDataReaderPresent(CancellationTokenSource.Token, EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Rfid2);
            if (sReaderInner)
            {
                var deviceStatus = new DeviceStatusValue()
                {
                    DeviceStatusStrings = new KeyValuePair<string, string>($"SmartSample (Inner) ", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                    StatusValue = EDrabeBexComponentStatus.optionalDetected
                };
                OptionalDeviceStatusList.Add(deviceStatus);
            }
            var bReaderOuter = await _drabeBexCommunication.IsDataReaderPresent(CancellationTokenSource.Token, EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode1);
            if (bReaderOuter)
            {
                var deviceStatus = new DeviceStatusValue()
                {
                    DeviceStatusStrings = new KeyValuePair<string, string>($"Barcode reader (Outer) ", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                    StatusValue = EDrabeBexComponentStatus.optionalDetected
                };
                OptionalDeviceStatusList.Add(deviceStatus);
            }
            var bReaderInner = await _drabeBexCommunication.IsDataReaderPresent(CancellationTokenSource.Token, EDrabeBexDataOptionReader.eDrabeBexDataOptionReader_Barcode2);
            if (bReaderInner)
            {
                var deviceStatus = new DeviceStatusValue()
                {
                    DeviceStatusStrings = new KeyValuePair<string, string>($"Barcode reader (Inner) ", $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}"),
                    StatusValue = EDrabeBexComponentStatus.optionalDetected
                };
                OptionalDeviceStatusList.Add(deviceStatus);
            }
        }
        /// <summary>
        /// Turns a component status into the text "Optional" or "Required" followed by "Detected"
        /// or "Missing". Any other status value gives an empty string.
        /// </summary>
        private string GetDescription(EDrabeBexComponentStatus status)
        {
            string stat = string.Empty;

            switch (status)
            {
                case EDrabeBexComponentStatus.optionalDetected:
                    stat = $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Detected}";
                    break;

                case EDrabeBexComponentStatus.optionalMissing:
                    stat = $"{Properties.DrabeBexText.Optional}, {Properties.DrabeBexText.Missing}";
                    break;
                case EDrabeBexComponentStatus.requiredDetected:
                    stat = $"{Properties.DrabeBexText.Required}, {Properties.DrabeBexText.Detected}";
                    break;
                case EDrabeBexComponentStatus.requiredMissing:
                    stat = $"{Properties.DrabeBexText.Required}, {Properties.DrabeBexText.Missing}";
                    break;
            }
            return stat;
        }

        /// <summary>
        /// Runs after the base activation. It decides on the error dialog from the texts that
        /// OnActivateAsync wrote into LastError.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);

            if (LastError.ItemText2 != "0" && LastError.ItemText2 != "" && _core.CoreState != CoreState.SoftwareUpdateRunning)
            {
                // If the token is cancelled during the wait, an exception ends the method and
                // ShowErrorDialog keeps its old value.
                await Task.Delay(500, cancellationToken);
                // For example, error code 5 with an empty message gives the text "<Code>: 5", then
                // "<Message>: -" on the next line, and so on, where the labels come from resource
                // texts.
                ConcatedErrorMsg = $"{DrabeBexText.Code}: {LastError.ItemText2}\n{ DrabeBexText.Message}: {LastError.ItemText3}\n{ DrabeBexText.Source}: {LastError.ItemText4}\n{ DrabeBexText.Detail}: {LastError.ItemText5}";
                ShowErrorDialog = true;
            }
            else
            {
                ShowErrorDialog = false;
            }
        }

        /// <summary>
        /// During a software update only the reduced menu is set, with no subscription to state
        /// changes and no device queries.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState == CoreState.SoftwareUpdateRunning)
            {
                RemoveMenu();
                return;
            }

            // This subscription is removed again in OnDeactivate.
            _core.CoreStateChanged += _core_CoreStateChanged;
            try
            {
                await CheckCoreState();
                // Checked again after the await, because an update can start while CheckCoreState
                // runs.
                if (_core.CoreState != CoreState.SoftwareUpdateRunning)
                {
                    try
                    {
                        // The first read decides whether the mechanics need a reset. The second
                        // read gets the state after the reset, so an error cleared by the reset
                        // leaves LastError blank and no dialog opens.
                        var lastErr = await _drabeBexCommunication.GetLastError(cancellationToken);
                        
                        if (lastErr.errorCode != 0)
                            await _drabeBexCommunication.ResetMechanicsAsync(cancellationToken);
                        
                        var err = await _drabeBexCommunication.GetLastError(cancellationToken);
                        // A non-zero code starts the reset, but only a positive code is stored.
                        // For example, a code of -1 causes a reset, and if -1 is still reported
                        // afterwards, the fields are blanked.
                        if (err.errorCode > 0)
                        {
                            LastError.ItemText1 = "";
                            LastError.ItemText2 = err.errorCode.ToString();
                            // Empty message, source or detail texts are shown as "-".
                            LastError.ItemText3 = err.errorMessage.Length > 0 ? err.errorMessage : "-";
                            LastError.ItemText4 = err.errorSource.Length > 0 ? err.errorSource : "-";
                            LastError.ItemText5 = err.errorDetail.Length > 0 ? err.errorDetail : "-";
                        }
                        else
                        {
                            LastError.ItemText1 = "";
                            LastError.ItemText2 = "";
                            LastError.ItemText3 = "";
                            LastError.ItemText4 = "";
                            LastError.ItemText5 = "";
                        }
                        // Checked a third time before the long refresh, so an update that started
                        // during the error handling skips it.
                        if (_core.CoreState != CoreState.SoftwareUpdateRunning)
                            await UpdateContent(cancellationToken);
                    }
                    catch (Exception)
                    {
                        // Any exception in this block, including those from the device calls, ends
                        // up as WorkFlowStop instead of being logged.
                        Result = ExecutorResult.WorkFlowStop;
                    }
                }
                else
                {
                    // Reached only when an update started after the first check. The board flags
                    // then come from substrings of the model name, and this branch only ever sets
                    // them to true.
                    if (_core.Context.DsmDevice.ModelName.Contains("KF"))
                        HasKfBoard = true;

                    if (_core.Context.DsmDevice.ModelName.Contains("PX"))
                        HasPxBoard = true;
                }
            }
            catch (Exception e_)
            {
                // Logs exceptions from CheckCoreState and from the model-name branch.
                Logger.Error("Updating content threw an exception", e_);
            }
        }

        /// <summary>
        /// Discards all exclusions set by UpdateContent and hides the workflow, adjustment, data,
        /// history, functional test and software update menu entries instead.
        /// </summary>
        private void RemoveMenu()
        {
            _core.Context.DeviceInfoExclusionList.ClearAllExclusions();
            _core.Context.DeviceInfoExclusionList.AddExclusion(Text.WorkflowMenuGroup);
            _core.Context.DeviceInfoExclusionList.AddExclusion(Properties.DrabeBexText.FunctionalTestTitle);
            _core.Context.DeviceInfoExclusionList.AddExclusion(Text.AdjustmentsMenuGroup);
            _core.Context.DeviceInfoExclusionList.AddExclusion(Text.AdjustmentsMenuGroup);
            _core.Context.DeviceInfoExclusionList.AddExclusion(Text.DataMenuGroup);
            _core.Context.DeviceInfoExclusionList.AddExclusion(Text.HistoryMenuGroup);
            _core.Context.DeviceInfoExclusionList.AddExclusion(Properties.DrabeBexText.SoftwareUpdateTitle);
        }


        /// <summary>
        /// IsUpdated is cleared so that a device-missing notification after leaving the screen does
        /// not call RemoveMenu, and the state subscription from OnActivateAsync is removed.
        /// </summary>
        protected override void OnDeactivate()
        {
            IsUpdated = false;
            _core.CoreStateChanged -= _core_CoreStateChanged;
        }

        /// <summary>
        /// Every call rebuilds all lists, exclusions and values from scratch. Most device calls use
        /// the given token, but GetDevices and the tower probes use the activity's own token.
        /// </summary>
        public async Task UpdateContent(CancellationToken cancellationToken)
        {
            try
            {
                // The lists are cleared first because GetDevices and the statistics code only
                // append rows.
                this.OptionalDeviceStatusList.Clear();
                this.MainDeviceStatusList.Clear();
                IsUpdated = false;
                // The exclusions are rebuilt from an empty list, and the maintenance entry is
                // always hidden here.
                _core.Context.DeviceInfoExclusionList.ClearAllExclusions();
                _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.MaintenanceTitle);
                HasKfBoard = await _drabeBexCommunication.HasKfFunctionBoardAsync(cancellationToken);
                HasPxBoard = await _drabeBexCommunication.HasPxFunctionBoardAsync(cancellationToken);
                HasRackDrive = await _drabeBexCommunication.IsRackDriveAvailable(cancellationToken);
                // Without a rack drive, the arm and rack adjustment entry is hidden.
                if (!HasRackDrive)
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.ArmRackAdjustmentTitle);
                var functionBoardCnt = await _drabeBexCommunication.GetFunctionBoardCounterAsync(cancellationToken);
                // The cover-up test is shown only when at least one function board exists and
                // neither the KF nor the PX board is present. For example, a count of 2 with
                // neither board leaves it visible.
                if (functionBoardCnt == 0 || HasKfBoard || HasPxBoard)
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.CoverUpTestTitle);

                var dataBoardCnt = await _drabeBexCommunication.GetDataBoardCounterAsync(cancellationToken);
                // The options tests need at least one data board.
                if (dataBoardCnt == 0)
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.OptionsTestsTitle);

                // A missing KF board hides the KF-specific tests and the gas flow adjustment. A
                // present KF board instead hides the manual pump and stirrer tests.
                if (!HasKfBoard)
                {
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.KfSpecificTestsManualTitle);
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.GasFlowAdjustmentTitle);
                }

                if (HasKfBoard)
                {
                        _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.PumpTestTitleManual);
                        _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.StirrerTestTitleManual);
                }

                // The manual pump and stirrer tests are also hidden when no pump or no stirrer is
                // counted, or when a PX board is present.
                var pumpCounter = await _drabeBexCommunication.GetPumpCounterAsync(cancellationToken);
                if (pumpCounter == 0 || HasPxBoard)
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.PumpTestTitleManual);

                var stirrerCounter = await _drabeBexCommunication.GetStirrerCounterAsync(cancellationToken);
                if (stirrerCounter == 0 || HasPxBoard)
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.StirrerTestTitleManual);
               
                if (!HasKfBoard)
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.RotationPositionAdjustmentTitle);

                if (!HasPxBoard)
                {
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.PxManualValveTestsTitle);
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.PxPumpsManualTestTitle);
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.PxPressureLeakageTestsTitle);
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.RinsingStationAdjustmentTitle);
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.ResetStatisticsTitle);
                }
                
                // Fetched before GetDevices. CreateRecord reads its serial number, versions,
                // platform, type and device id.
                InstrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
                
                await GetDevices();
                // The dates are parsed with the invariant culture in the form day.month.year with
                // two, two and four digits.
                var format = "dd.MM.yyyy";
                var ServiceDate1 = await _drabeBexCommunication.GetNextServiceDateAsync(cancellationToken);
                // A day and month of 00 cannot be parsed, so this value is replaced by 01.01.1970.
                // Any other unparsable text reaches the catch and gets the same date, so
                // 1970-01-01 serves as the "no date" value.
                if (ServiceDate1 == "00.00.0000")
                {
                    ServiceDate1 = "01.01.1970";
                }
                try
                {
                    NextServiceDate = DateTime.ParseExact(ServiceDate1, format, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    NextServiceDate = new DateTime(1970, 1, 1);
                }
                var ServiceDate2 = await _drabeBexCommunication.GetLastServiceDateAsync(cancellationToken);
                if (ServiceDate2 == "00.00.0000")
                {
                        ServiceDate2 = "01.01.1970";
                }
                try
                {
                    LastServiceDate = DateTime.ParseExact(ServiceDate2, format, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    LastServiceDate = new DateTime(1970, 1, 1);
                }
                // The height number and the millimetre unit text are joined with a space, e.g. 120
                // gives "120 " followed by the unit.
                var height = await _drabeBexCommunication.GetBeakerHeightInMmAsync(cancellationToken);
                BeakerHeight = $"{height.ToString()} {DrabeBexText.MmUnitNoBrackets}";
                var hours = await _drabeBexCommunication.GetOperatingHours(cancellationToken);
                OperatingHours = hours;
                var rack = await _drabeBexCommunication.GetRackTypeAndInfo(cancellationToken);
                RackRows = rack.nrOfRows;
                RackType = rack.type.GetDescription();

                // The statistics are rebuilt, and the first row is always the whole instrument
                // with cycles "-" and its operating hours.
                PxDeviceStatistics.Clear();
                this.PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic
                {
                    DeviceName = Properties.DrabeBexText.InstrumentOverall,
                    OperatingCycles = "-",
                    OperatingHours = OperatingHours.ToString(),
                });
                // Tower availability, type and orientation come from the diagnostics. Type and
                // orientation are stored as the ToString of their values.
                var diagnosticsResults = await _drabeBexCommunication.GetInstrumentDiagnosticsResultsAsync(cancellationToken);
                HasTowerA = diagnosticsResults.towerAType.towerAvailable;
                HasTowerB = diagnosticsResults.towerBType.towerAvailable;
                TowerAType = diagnosticsResults.towerAType.towerType.ToString();
                TowerBType = diagnosticsResults.towerBType.towerType.ToString();
                TowerAOrientation = diagnosticsResults.towerAType.towerOrientation.ToString();
                TowerBOrientation = diagnosticsResults.towerBType.towerOrientation.ToString();
                // Only with a PX board: the automatic stirrer and pump tests are hidden, and the
                // arm, lift and rack counters are read.
                if (HasPxBoard)
                {
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.StirrerTestTitle);
                    _core.Context.DeviceInfoExclusionList.AddExclusion(DrabeBexText.PumpTestTitle);
                    
                    NrOfArmCycles = await _drabeBexCommunication.GetNrOfArmCycles(cancellationToken);
                    NrOfLiftCycles = await _drabeBexCommunication.GetNrOfLiftCycles(cancellationToken);
                    NrOfRackMovements = await _drabeBexCommunication.GetNrOfRackMovements(cancellationToken);
                    var pxStats = await _drabeBexCommunication.GetPxStatistics(cancellationToken);
                    // The || stops early, so tower B is queried only when tower A reports no arm.
                    // This check controls the Lift row, while the Arm row below depends on
                    // IsTowerAvailable.
                    bool towerExists = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA) || await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
                    if (towerExists)
                    {
                        this.PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic
                        {
                            DeviceName = Properties.DrabeBexText.Lift,
                            OperatingCycles = NrOfLiftCycles.ToString(),
                            OperatingHours = "-"
                        });
                    }

                    towerExists = await _drabeBexCommunication.IsTowerAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA) || await _drabeBexCommunication.IsTowerAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
                    if (towerExists)
                    {
                        this.PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic
                        {
                            DeviceName = Properties.DrabeBexText.Arm,
                            OperatingCycles = NrOfArmCycles.ToString(),
                            OperatingHours = "-"
                        });
                    }

                    // The rack row is added only when the rack drive check earlier in this method
                    // found a drive.
                    if (HasRackDrive)
                    {
                        this.PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic
                        {
                            DeviceName = Properties.DrabeBexText.Rack,
                            OperatingCycles = NrOfRackMovements.ToString(),
                            OperatingHours = "-"
                        });
                    }

                    // Each pump gets a row whose cycles are its start count and whose hours are
                    // pumpOperatingTime divided by 3600, e.g. 7200 gives 2.
                    foreach (var device in pxStats.pxPumpStats)
                    {
                        this.PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic
                        {
                            DeviceName = device.Key.GetDescription(),
                            OperatingCycles = device.Value.nrOfPumpStarts.ToString(),
                            OperatingHours = (device.Value.pumpOperatingTime / 3600).ToString()
                        });
                    }

                    // For a valve, the stored value itself is the cycle count, and no hours are
                    // shown.
                    foreach (var device in pxStats.pxValveStats)
                    {
                        this.PxDeviceStatistics.Add(new DrabeBexPxDeviceStatistic
                        {
                            DeviceName = device.Key.GetDescription(),
                            OperatingCycles = device.Value.ToString(),
                            OperatingHours = "-"
                        });
                    }
                }
                // Taken from the logged-in session user. IsUpdated is set to true only after
                // everything above has succeeded.
                ServiceTechnicianName = _core.Session.User.DisplayName;
                IsUpdated = true;
            }
            catch (CommandFailedException)
            {
                // Any other exception is dropped, and IsUpdated keeps the false value set at the
                // start.
                IsUpdated = false;
            }
            catch (Exception)
            {
            }
            // Runs whether the refresh succeeded or not, and only once per instance. If the
            // refresh failed early, CreateRecord may log an exception, but the flag is still set,
            // so the record is not attempted again.
            if (!_connectRecordCreated)
            {
                CreateRecord("Base:Connect");
                _connectRecordCreated = true;
            }
        }
        /// <summary>
        /// Builds the record in a fixed order of sections: general dates, instrument, main devices,
        /// optional devices and statistics. The record service is then called with StartRecord,
        /// AppendPart and FinishRecord in that order. Keys are resource keys of the form
        /// "Group:Name". Any exception is logged, and no record is finished.
        /// </summary>
        private void CreateRecord(string taskName)
        {
            try
            {
                var formattedRecordOutput = new FormattedResult();

                formattedRecordOutput.AppendTitle(new Title() { Key = "Balance:GeneralTitle" });
                // Each date is added only when it has a value. ToShortDateString formats it in the
                // current culture.
                if (LastServiceDate != null)
                    formattedRecordOutput.AppendParameter(new Parameter() { Key = "Balance:LastServiceDate", Value = LastServiceDate.Value.ToShortDateString() }); 
                if (NextServiceDate != null)
                formattedRecordOutput.AppendParameter(new Parameter() { Key = "Balance:NextServiceDate", Value = NextServiceDate.Value.ToShortDateString() });

                //Instrument 
                formattedRecordOutput.AppendTitle(new Title() { Key = "Balance:InstrumentTitle" });
                formattedRecordOutput.AppendParameter(new Parameter() { Key = "Balance:SerialNumber", Value = InstrumentInfo.serialNumber });
                formattedRecordOutput.AppendParameter(new Parameter() { Key = "DrabeBex:SwVersion", Value = InstrumentInfo.softwareVersion });
                formattedRecordOutput.AppendParameter(new Parameter() { Key = "DrabeBex:HwVersion", Value = InstrumentInfo.hardwareVersion });
                formattedRecordOutput.AppendParameter(new Parameter() { Key = "DrabeBex:RackType", Value = RackType });
                // The row count is written only for instruments with a rack drive.
                if (HasRackDrive)
                    formattedRecordOutput.AppendParameter(new Parameter() { Key = "DrabeBex:RackRows", Value = RackRows.ToString() });
                if (HasTowerA)
                {
                    formattedRecordOutput.AppendParameter(new Parameter() { Key = "DrabeBex:TowerAType", Value = TowerAType });
                    formattedRecordOutput.AppendParameter(new Parameter() { Key = "DrabeBex:TowerAOrientation", Value = TowerAOrientation });
                }
                
                if (HasTowerB)
                {
                    formattedRecordOutput.AppendParameter(new Parameter() { Key = "DrabeBex:TowerBType", Value = TowerBType });
                    formattedRecordOutput.AppendParameter(new Parameter() { Key = "DrabeBex:TowerBOrientation", Value = TowerBOrientation });
                }
                formattedRecordOutput.AppendParameter(new Parameter() { Key = "CommonBaseClasses:DevicePlatform", Value = InstrumentInfo.devicePlatform.ToString() });
                formattedRecordOutput.AppendParameter(new Parameter() { Key = "CommonBaseClasses:DeviceType", Value = InstrumentInfo.deviceType.GetDescription() });

                formattedRecordOutput.AppendParameter(new Parameter() { Key = "CommonBaseClasses:ChipId", Value = InstrumentInfo.deviceId });
                formattedRecordOutput.AppendParameter(new Parameter() { Key = "DrabeBex:BeakerHeight", Value = BeakerHeight });
                formattedRecordOutput.AppendTitle(new Title() { Key = "DrabeBex:MainDevices" });
                formattedRecordOutput.AppendTableHeader(new TableHeader() { Keys = new string[] { "DrabeBex:Device", "DrabeBex:Status" } });
                // A failure while writing device rows is ignored, so the rest of the record is
                // still written.
                try
                {
                    foreach (var device in this.MainDeviceStatusList)
                    {
                        formattedRecordOutput.AppendTableRow(new TableRow()
                        {
                            Values = new string[]
                        {
                        device.DeviceStatusStrings.Key,
                        device.DeviceStatusStrings.Value
                        }
                        });
                    }
                }
                catch (Exception)
                {

                    // ignored
                }
                formattedRecordOutput.AppendTitle(new Title() { Key = "DrabeBex:OptionalDevices" });
                formattedRecordOutput.AppendTableHeader(new TableHeader() { Keys = new string[] { "DrabeBex:Device", "DrabeBex:Status" } });
                try
                {
                    foreach (var device in this.OptionalDeviceStatusList)
                    {
                        formattedRecordOutput.AppendTableRow(new TableRow()
                        {
                            Values = new string[]
                        {
                        device.DeviceStatusStrings.Key,
                        device.DeviceStatusStrings.Value
                        }
                        });
                    }
                }
                catch (Exception)
                {

                    // ignored
                }
                //Table
                formattedRecordOutput.AppendTitle(new Title() { Key = "Balance:StatusAndStatisticsTitle" });
                formattedRecordOutput.AppendTitle(new Title() { Key = "Activities:Components" });
                // The statistics table has three fixed equal-width columns. Each
                // PxDeviceStatistics entry, named column in the loop, becomes one row.
                formattedRecordOutput.AppendTableHeader(new TableHeaderFixedEqualWidth() { Keys = new string[] { "DrabeBex:DeviceName", "DrabeBex:OperatingCycles", "DrabeBex:OperatingHours" } });

                foreach (var column in this.PxDeviceStatistics)
                {
                    formattedRecordOutput.AppendTableRow(new TableRowFixedEqualWidth() { Values = new string[] { column.DeviceName, column.OperatingCycles, column.OperatingHours } });
                }
                // The record is opened under this class's full type name and finished under the
                // given task name, "Base:Connect" or "Base:Disconnect".
                _recordService.StartRecord(this.GetType().FullName);
                _recordService.AppendPart(formattedRecordOutput);
                _recordService.FinishRecord(taskName);
            }
            catch (Exception e_)
            {
                Logger.Error("Record creation threw an exception", e_);
            }
        }

        /// <summary>
        /// Unloads the device and then connects again. Both steps run in order, and a cancellation
        /// in the first step stops before the second.
        /// </summary>
        public async Task ReconnectAsync(CancellationToken cancellationToken)
        {
            await _core.UnloadDeviceAsync(cancellationToken);
            await _core.ConnectAsync(cancellationToken);
        }

        /// <summary>
        /// These fields are readonly, so the collection instances never change; UpdateContent and
        /// GetDevices only clear and refill them.
        /// </summary>
        public readonly ObservableCollection<DeviceStatusValue> MainDeviceStatusList = new ObservableCollection<DeviceStatusValue>();
        public readonly ObservableCollection<DrabeBexPxDeviceStatistic> PxDeviceStatistics = new ObservableCollection<DrabeBexPxDeviceStatistic>();
        public readonly ObservableCollection<DeviceStatusValue> OptionalDeviceStatusList = new ObservableCollection<DeviceStatusValue>();

        /// <summary>
        /// A value type pairing a display label and status text (Key and Value) with the raw
        /// component status. The key and value are written to the record tables.
        /// </summary>
        public struct DeviceStatusValue
        {
            public KeyValuePair<string, string> DeviceStatusStrings { get; set; }
            public EDrabeBexComponentStatus StatusValue { get; set; }
        }
    }
}
