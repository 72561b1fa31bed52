/*
 * Runs one device method on a connected instrument and turns its result file into a record and an
 * optional customer report entry, through a state machine held in AnaSevenExecutorState.
 * Activation checks the core connection, starts a polling task and looks for the required tool
 * configuration files. Each call to Proceed moves the machine one step: it pushes up to three tool
 * files, then starts the method and subscribes to its state events. When a Done event arrives, the
 * polling task pulls the first result file into the certificate temp folder and parses it by
 * ActualDataClassFormat into _formattedResult rows and a Result. A later Proceed in
 * MethodFinishedState cleans up the device and writes the record.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Converter;
using ServiceInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor
{
    /// <summary>
    /// Derived classes supply the text ids and TestType, and they set MethodName, MethodComment,
    /// ActualDataClassFormat and AmountOfToolFiles. The base class leaves MethodName and
    /// MethodComment empty, leaves ActualDataClassFormat at its default, and sets AmountOfToolFiles
    /// to 1.
    /// </summary>
    public abstract class ExecutorBaseActivity : BaseActivity, IReportActivity
    {
        #region Private Attributes

        /// <summary>
        /// Each tool file slot has two fields. The short name is used as the file name on the
        /// device and in the temp folder. The full name is the local path that is pushed and
        /// copied.
        /// </summary>
        private string _fileName;
        private string _fullFileName;
        private string _fileName2;
        private string _fullFileName2;
        private string _fileName3;
        private string _fullFileName3;
        /// <summary>
        /// The handle of the running method returned by ExecuteMethodAsync, or null when no method
        /// is running. The polling task reads results only while it is set. OnDeactivate and
        /// OnCancelAsync detach its handler and clear it.
        /// </summary>
        private IMethod _method;
        /// <summary>
        /// Developer mode relaxes the checks on tool files. Setters accept empty names, Proceed
        /// pushes only the slots whose name is set, and the config file check is skipped. It also
        /// lets SelectedSevenDirectMethod overwrite MethodName.
        /// </summary>
        public bool IsDeveloperMode;
        /// <summary>
        /// Ends the polling loop at its next check. It is set once results are being read, and also
        /// on deactivate and cancel. Nothing in this class sets it back to false.
        /// </summary>
        private bool _stopWorker;
        private readonly ICore _core;
        private readonly AnaNewDevices.CommonBaseClasses.DeviceCommunication.IDeviceCommunication _deviceCommunication;
        private bool _connectRecordCreated;
        private IInstrumentInfo _instrumentInfo;
        /// <summary>
        /// Collects the titles, headers and rows appended by the result parsers. CreateRecord later
        /// writes all of it into a single record part.
        /// </summary>
        private readonly FormattedResult _formattedResult = new FormattedResult();
        /// <summary>
        /// The number of tool file slots in use, from 0 to 3. The setters, Proceed,
        /// CreateCustomerReportEntry and CheckIfConfigFilesExist all compare against it. For
        /// example, 2 means slots 1 and 2 are required and slot 3 is ignored.
        /// </summary>
        public int AmountOfToolFiles = 1;
        /// <summary>
        /// Defaults to every value of the SevenDirectMethods enum, in declaration order.
        /// </summary>
        private IList<SevenDirectMethods> _sevenDirectMethodCollection = Enum.GetValues(typeof(SevenDirectMethods)).Cast<SevenDirectMethods>().ToList();
        protected string MethodName { get; set; } = "";
        protected string MethodComment { get; set; } = "";
        private ICustomerReportFileHandler _customerReportFileHandler;
        private static readonly Logging.ILogger Logger = new Logging.Logger();
        private Record.IRecordService _recordService;
        /// <summary>
        /// True only while a customer report handler is set; see SetCustomerReportFileHandler.
        /// </summary>
        protected bool _needsCustomerReportEntry;
        /// <summary>
        /// Holds the last error text, including the device's message where one exists. It is
        /// exposed through ErrorMessageFromDevice.
        /// </summary>
        private string _errorMessageFromDevice;
        private SevenDirectMethods _selectedSevenDirectMethod;

        /// <summary>
        /// OnActivateAsync resets this state again, so a reused instance starts each activation
        /// from InitializeState.
        /// </summary>
        private AnaSevenExecutorState _anaSevenExecutorState = AnaSevenExecutorState.InitializeState;

        #endregion Private Attributes

        #region Getters and Setters

        public abstract string ActivityNameTextId { get; }
        public abstract string ActivityNameTextIdForRecords { get; }
        protected abstract SevenDirectTest TestType { get; }

        public sealed override string Name => LocalizationManager.Translate(ActivityNameTextId);

        /// <summary>
        /// Assigning the same list instance does nothing. Any other list, even one with equal
        /// items, replaces the stored list and raises the notification.
        /// </summary>
        public IList<SevenDirectMethods> SevenDirectMethodsList
        {
            get => _sevenDirectMethodCollection;
            protected set
            {
                if (Equals(value, _sevenDirectMethodCollection)) return;
                _sevenDirectMethodCollection = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The order matters here. The value is stored and the change is announced before
        /// validation, so an empty name is already in place when the exception is thrown.
        /// AreDataModified turns true for any non-null value, including an empty string; null
        /// leaves it unchanged. For example, with AmountOfToolFiles 1 outside developer mode,
        /// setting the name to an empty string stores it, sets AreDataModified and then throws.
        /// </summary>
        public string FileName
        {
            get => _fileName;
            set
            {
                _fileName = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged();
                if (string.IsNullOrEmpty(value)
                    && AmountOfToolFiles > 0
                    && !IsDeveloperMode)
                {
                    throw new ArgumentException(
                        PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        /// <summary>
        /// Same rules as FileName. This is the local path of tool file 1, and validation applies
        /// when AmountOfToolFiles is above 0.
        /// </summary>
        public string FullFileName
        {
            get => _fullFileName;
            set
            {
                _fullFileName = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged();
                if (string.IsNullOrEmpty(value)
                    && AmountOfToolFiles > 0
                    && !IsDeveloperMode)
                {
                    throw new ArgumentException(
                        PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        /// <summary>
        /// Validation applies only when AmountOfToolFiles is above 1. With the default of 1, an
        /// empty second name is accepted without error.
        /// </summary>
        public string FileName2
        {
            get => _fileName2;
            set
            {
                _fileName2 = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged();
                if (string.IsNullOrEmpty(value)
                    && AmountOfToolFiles > 1
                    && !IsDeveloperMode)
                {
                    throw new ArgumentException(
                        PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        /// <summary>
        /// The local path of tool file 2, validated under the same threshold as FileName2.
        /// </summary>
        public string FullFileName2
        {
            get => _fullFileName2;
            set
            {
                _fullFileName2 = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged();
                if (string.IsNullOrEmpty(value)
                    && AmountOfToolFiles > 1
                    && !IsDeveloperMode)
                {
                    throw new ArgumentException(
                        PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        /// <summary>
        /// Validation applies only when all three slots are in use, that is, AmountOfToolFiles is
        /// above 2.
        /// </summary>
        public string FileName3
        {
            get => _fileName3;
            set
            {
                _fileName3 = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged();
                if (string.IsNullOrEmpty(value)
                    && AmountOfToolFiles > 2
                    && !IsDeveloperMode)
                {
                    throw new ArgumentException(
                        PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        /// <summary>
        /// The local path of tool file 3, validated under the same threshold as FileName3.
        /// </summary>
        public string FullFileName3
        {
            get => _fullFileName3;
            set
            {
                _fullFileName3 = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged();
                if (string.IsNullOrEmpty(value)
                    && AmountOfToolFiles > 2
                    && !IsDeveloperMode)
                {
                    throw new ArgumentException(
                        PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        /// <summary>
        /// CheckCoreState raises the change notification for this property after each check,
        /// because the value comes from the core rather than from a field here.
        /// </summary>
        public bool IsConnected => _core.CoreState == CoreState.Idle;

        protected DataClassFormat ActualDataClassFormat { get; set; }

        public string ErrorMessageFromDevice => _errorMessageFromDevice;

        /// <summary>
        /// These labels name each tool slot. CheckIfConfigFilesExist adds them to
        /// MissingConfigFileList when no matching file is found.
        /// </summary>
        public virtual string ToolText1 => AnaSevenText.DigitalVoltmeter;

        public virtual string ToolText2 => AnaSevenText.MeterCalibrationKit;

        public virtual string ToolText3 => AnaSevenText.ConductivityCalibrationKit;

        /// <summary>
        /// Wraps the name signature of the slot's service tool type in wildcards and an .xml
        /// extension, giving "*S*.xml" for a signature S. CheckIfConfigFilesExist wraps this again
        /// as "*…*.*". The final search pattern is therefore "**S*.xml*.*".
        /// </summary>
        public string FileSignature1
            => $"*{SevenDirectConstants.ServiceToolFileNameSignature[ServiceToolType1]}*.xml";

        public string FileSignature2
            => $"*{SevenDirectConstants.ServiceToolFileNameSignature[ServiceToolType2]}*.xml";

        public string FileSignature3
            => $"*{SevenDirectConstants.ServiceToolFileNameSignature[ServiceToolType3]}*.xml";

        /// <summary>
        /// The default tool type for each slot. Derived classes can override them, which also
        /// changes the matching FileSignature.
        /// </summary>
        public virtual EServiceTool ServiceToolType1 => EServiceTool.eServiceTool_Voltmeter;
        public virtual EServiceTool ServiceToolType2 => EServiceTool.eServiceTool_Temperature;
        public virtual EServiceTool ServiceToolType3 => EServiceTool.eServiceTool_Resistance;

        /// <summary>
        /// Replaced on each run of CheckIfConfigFilesExist and null before the first run. It lists
        /// the ToolText labels of slots whose config file is missing.
        /// </summary>
        public IList<string> MissingConfigFileList { get; private set; }

        public IInstrumentInfo InstrumentInfo
        {
            get => _instrumentInfo;
            set
            {
                _instrumentInfo = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// In developer mode, the enum name becomes MethodName, which Proceed passes to
        /// ExecuteMethodAsync. Outside developer mode, MethodName keeps the value the derived class
        /// gave it.
        /// </summary>
        public SevenDirectMethods SelectedSevenDirectMethod
        {
            get => _selectedSevenDirectMethod;
            set
            {
                if (IsDeveloperMode)
                {
                    MethodName = value.ToString();
                }

                _selectedSevenDirectMethod = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each assignment raises a notification, even when the value does not change. Both the
        /// polling task and the method event handler write this property, off the thread that
        /// called Proceed.
        /// </summary>
        public AnaSevenExecutorState AnaSevenExecutorState
        {
            get => _anaSevenExecutorState;
            set
            {
                _anaSevenExecutorState = value;
                RaisePropertyChanged();
            }
        }

        #endregion Getters and Setters

        #region Record

        /// <summary>
        /// The constructor registers ClosingHandler on the core context. It keeps the device
        /// communication and record service for the lifetime of the activity.
        /// </summary>
        public ExecutorBaseActivity(ICore core,
            AnaNewDevices.CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService)
        {
            _core = core;
            _core.Context.ClosingHandler = ClosingHandler;

            _deviceCommunication = deviceCommunication;
            _recordService = recordService;
        }

        #region Executor Related Connection Handling

        /// <summary>
        /// Maps method events onto the state machine. Done moves to ReadingResultState only while
        /// the state is RunningState. A Done that arrives after an error or cancel state therefore
        /// does not start result reading. Exceptions are logged rather than rethrown, because they
        /// would otherwise surface in the event source.
        /// </summary>
        private void _method_StateChanged(object sender, MethodStateEventArgs e)
        {
            try
            {
                switch (e.State)
                {
                    case MethodState.Running:
                        AnaSevenExecutorState = AnaSevenExecutorState.RunningState;
                        break;

                    case MethodState.Done:
                        if (AnaSevenExecutorState == AnaSevenExecutorState.RunningState)
                        {
                            AnaSevenExecutorState = AnaSevenExecutorState.ReadingResultState;
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Starts a fire-and-forget polling loop that checks the state every given number of
        /// milliseconds; OnActivatedAsync uses 50. It acts only once a method exists and the state
        /// is ReadingResultState. It then reads the result once and ends. A cancelled token makes
        /// the delays inside the try throw, and the catch below handles that like any other error.
        /// </summary>
        private void BackgroundWorker(int milliseconds, CancellationToken cancellationToken)
        {
            Task.Run(async () =>
                    {
                        while (!cancellationToken.IsCancellationRequested && !_stopWorker)
                        {
                            try
                            {
                                if (_method != null)
                                {
                                    if (AnaSevenExecutorState == AnaSevenExecutorState.ReadingResultState)
                                    {
                                        // Setting the flag before the read makes this pass the
                                        // last one, whichever branch it takes below.
                                        _stopWorker = true;
                                        // The 2000 ms wait gives the device time to produce
                                        // results after the Done event. If there are still none,
                                        // the run is treated as cancelled on the device.
                                        await Task.Delay(2000, cancellationToken);
                                        if (_method != null && !_method.GetResults().Any())
                                        {
                                            await _deviceCommunication.CancelAsync(cancellationToken);
                                            await _deviceCommunication.CleanUpAsync(cancellationToken);

                                            AnaSevenExecutorState = AnaSevenExecutorState.MethodCancelledState;
                                            Result = ExecutorResult.Cancelled;
                                            _stopWorker = true;
                                            break;
                                        }
                                        IMethodResult[] results = null;
                                        // A second wait and a fresh read of the results. If
                                        // OnDeactivate cleared _method in the meantime, results
                                        // stays null and the else branch sets ErrorState.
                                        await Task.Delay(2000, cancellationToken);
                                        if (_method != null)
                                        {
                                            results = _method.GetResults().ToArray();
                                        }
                                        // The temp folder must exist before PullFile writes into
                                        // it. CreateCustomerReportEntry later copies the tool
                                        // files into the same folder.
                                        var baseDir = CommonBaseConstants.CertificateTempPath;
                                        if (!Directory.Exists(baseDir))
                                        {
                                            Directory.CreateDirectory(baseDir);
                                        }
                                        // Failed is the starting value. ToolFormat and unlisted
                                        // formats leave it unchanged, and so does any parser that
                                        // cannot load its file.
                                        ExecutorResult result = ExecutorResult.Failed;
                                        if (results != null)
                                        {
                                            // Only the first result file is pulled and parsed. Any
                                            // further results are ignored.
                                            await _deviceCommunication.PullFile(cancellationToken,
                                                DeviceFileSystem.Results,
                                                results[0].FileName,
                                                Path.Combine(baseDir, results[0].FileName));

                                            try
                                            {
                                                // ActualDataClassFormat, set by the derived class,
                                                // selects which parser reads the pulled file and
                                                // which tables end up in the record.
                                                switch (ActualDataClassFormat)
                                                {
                                                    case DataClassFormat.AdjustFormat:
                                                        CreateAdjustRecordDataSection(Path.Combine(baseDir, results[0].FileName), out result);
                                                        break;

                                                    case DataClassFormat.AdjustConductivityFormat:
                                                        CreateAdjustCondOutputRecordDataSection(Path.Combine(baseDir, results[0].FileName), out result);
                                                        break;

                                                    case DataClassFormat.InputsTestFormat:
                                                        CreateSensorTestRecordDataSection(Path.Combine(baseDir, results[0].FileName), out result);
                                                        break;

                                                    case DataClassFormat.InterfaceTestFormat:
                                                        CreateInterfaceTestRecordDataSection(Path.Combine(baseDir, results[0].FileName), out result);
                                                        break;

                                                    case DataClassFormat.ToolFormat:
                                                        break;

                                                    case DataClassFormat.TestFormat:
                                                        CreateTestRecordDataSection(Path.Combine(baseDir, results[0].FileName), out result);
                                                        break;

                                                    default:
                                                        break;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                // The parsers catch their own load and row errors,
                                                // so only exceptions that escape them reach this
                                                // catch. An example is a failure in AppendTitle or
                                                // AppendTableHeader.
                                                _errorMessageFromDevice = AnaSevenText.ErrorReadingResultFile;
                                                AnaSevenExecutorState = AnaSevenExecutorState.ReadingResultError;
                                                Result = ExecutorResult.Cancelled;
                                                break;
                                            }
                                            // Result is assigned before the entry is built because
                                            // CreateReportSection writes the current Result into
                                            // the section. ExecutorTest runs never create a report
                                            // entry.
                                            if (_needsCustomerReportEntry
                                               && TestType != SevenDirectTest.ExecutorTest)
                                            {
                                                Result = result;
                                                string resultFileName = results[0].FileName;
                                                CreateCustomerReportEntry(resultFileName);
                                            }
                                        }
                                        else
                                        {
                                            // Reached when no results could be read, for example
                                            // because the method handle was cleared during the
                                            // wait.
                                            AnaSevenExecutorState = AnaSevenExecutorState.ErrorState;
                                            Result = ExecutorResult.Failed;
                                            break;
                                        }
                                        // Proceed acts on MethodFinishedState. It cleans up the
                                        // device and writes the record from _formattedResult.
                                        AnaSevenExecutorState = AnaSevenExecutorState.MethodFinishedState;
                                        Result = result;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure in this pass sets ErrorState and Cancelled and then
                                // disconnects the device. CancellationToken.None lets the
                                // disconnect run even when the activity token is already
                                // cancelled.
                                Logger.Error(ex);
                                _errorMessageFromDevice = $"{AnaSevenText.MessageFromTheDevice}: {ex.Message}.";
                                AnaSevenExecutorState = AnaSevenExecutorState.ErrorState;
                                Result = ExecutorResult.Cancelled;
                                await _deviceCommunication.DisconnectAsync(CancellationToken.None);
                            }
                            // This delay sits outside the try. Cancelling the token here ends the
                            // task with a cancellation instead of passing through the catch.
                            await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), cancellationToken);
                        }
                    },
                    cancellationToken);
        }

        #endregion Executor Related Connection Handling

        /// <summary>
        /// MethodComment must already be set when activation starts, because the developer mode
        /// switch depends on it. A failure here leaves StartMethodErrorState, and the next Proceed
        /// turns that into FinishedState.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                if (MethodComment == "ExecutorTesterActivity")
                {
                    IsDeveloperMode = true;
                }
                AnaSevenExecutorState = AnaSevenExecutorState.InitializeState;
                await CheckCoreState();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                _errorMessageFromDevice = $"{exception.Message}.";
                AnaSevenExecutorState = AnaSevenExecutorState.StartMethodErrorState;
            }
        }

        /// <summary>
        /// The polling task starts before the base activation. The state then waits for tool file
        /// selection. If any required config file is missing, MissingFileError stops Proceed from
        /// doing anything. In developer mode, resetting the selection also sets MethodName to the
        /// name of SpHSDNone.
        /// </summary>
        protected override async Task OnActivatedAsync(
           CancellationToken cancellationToken)
        {
            SelectedSevenDirectMethod = SevenDirectMethods.SpHSDNone;

            BackgroundWorker(50, cancellationToken);

            await base.OnActivatedAsync(cancellationToken);
            AnaSevenExecutorState = AnaSevenExecutorState.SelectConfigFileState;

            if (!CheckIfConfigFilesExist())
            {
                AnaSevenExecutorState = AnaSevenExecutorState.MissingFileError;
            }
        }

        /// <summary>
        /// Initialization requires an idle core and throws ConnectionRequiredException otherwise,
        /// before any device check runs.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Idle)
            {
                throw new ConnectionRequiredException();
            }
            _deviceCommunication.PerformConnectionCheck(cancellationToken);
            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Registered in the constructor as the core context's closing handler. It reads the core
        /// state and returns a completed task without delaying the close.
        /// </summary>
        private async Task ClosingHandler(CancellationToken cancellationToken)
        {
            var s = _core.CoreState;
            await Task.FromResult(0);
        }

        /// <summary>
        /// An async void event handler has no caller to observe its exceptions. The catch keeps a
        /// failing check from escaping into the event source.
        /// </summary>
        protected async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await CheckCoreState();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Content is updated only while the core is idle, using the activity's own token. Failures
        /// there are logged. The IsConnected notification is raised in every case so bindings match
        /// the current core state.
        /// </summary>
        protected async Task CheckCoreState()
        {
            if (_core.CoreState == CoreState.Idle)
            {
                try
                {
                    await UpdateContent(CancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    Logger.Error($"Updating content threw an exception", ex);
                }
            }
            RaisePropertyChanged(nameof(IsConnected));
        }

        /// <summary>
        /// Stops the polling loop and detaches the method handler, so later device events no longer
        /// change the state. The method handle is cleared.
        /// </summary>
        protected override void OnDeactivate()
        {
            _core.CoreStateChanged -= _core_CoreStateChanged;
            if (_method != null)
            {
                _stopWorker = true;
                _method.DeregisterEventHandler(_method_StateChanged);
                _method = null;
            }
        }

        /// <summary>
        /// With a report handler set, the section is written first. It carries whatever Result was
        /// last assigned, because Result only becomes Cancelled further down. Device cancel and
        /// cleanup errors are swallowed, so cancelling always completes with Result set to
        /// Cancelled.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            if (_needsCustomerReportEntry)
            {
                var section = CreateReportSection();
                _customerReportFileHandler.AddDataToFile(section);
                if (_method != null)
                {
                    _stopWorker = true;
                    _method.DeregisterEventHandler(_method_StateChanged);
                    _method = null;
                }
            }
            // When the report branch above ran, _method is already null and this deregistration is
            // skipped.
            try
            {
                if (_method != null)
                {
                    _method.DeregisterEventHandler(_method_StateChanged);
                }
                await _deviceCommunication.CancelAsync(CancellationTokenSource.Token);
                await _deviceCommunication.CleanUpAsync(CancellationTokenSource.Token);
            }
            catch (Exception)
            {
            }
            Result = ExecutorResult.Cancelled;
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Only sets the first-connect flag; repeated calls change nothing.
        /// </summary>
        public async Task UpdateContent(CancellationToken cancellationToken)
        {
            await Task.FromResult(0);
            if (!_connectRecordCreated)
            {
                _connectRecordCreated = true;
            }
        }

        /// <summary>
        /// Advances the state machine by one step per call. States not listed, or listed without
        /// action, leave the state unchanged. Config errors and start errors stay visible until the
        /// next call, which ends the activity.
        /// </summary>
        public virtual async Task Proceed()
        {
            switch (AnaSevenExecutorState)
            {
                case AnaSevenExecutorState.SelectConfigFileState:
                    // Outside developer mode, the slot count alone decides whether a file is
                    // pushed. In developer mode, a non-empty name decides instead. For example,
                    // AmountOfToolFiles 2 outside developer mode pushes files 1 and 2 and skips
                    // file 3. In developer mode with only FileName3 set, only file 3 is pushed.
                    if ((!IsDeveloperMode
                         && AmountOfToolFiles > 0)
                        || (IsDeveloperMode && FileName?.Length > 0))
                    {
                        AnaSevenExecutorState = AnaSevenExecutorState.OpenAndSendConfigFileState;
                        try
                        {
                            await _deviceCommunication.PushFile(
                                CancellationTokenSource.Token,
                                DeviceFileSystem.Import,
                                FileName,
                                FullFileName
                            );
                        }
                        catch (Exception exception)
                        {
                            Logger.Error(exception);
                            _errorMessageFromDevice = $"{AnaSevenText.MessageFromTheDevice}: {exception.Message}.";
                            AnaSevenExecutorState = AnaSevenExecutorState.SendingConfigFileError;
                            // The break leaves the switch. A failed push therefore skips the
                            // remaining files and the method start, and the state stays
                            // SendingConfigFileError.
                            break;
                        }
                    }
                    // Same gating for slot 2, using threshold 1 and FileName2.
                    if ((!IsDeveloperMode
                         && AmountOfToolFiles > 1)
                        || (IsDeveloperMode
                            && FileName2?.Length > 0))
                    {
                        AnaSevenExecutorState = AnaSevenExecutorState.OpenAndSendConfigFileState;
                        try
                        {
                            await _deviceCommunication.PushFile(
                                CancellationTokenSource.Token,
                                DeviceFileSystem.Import,
                                FileName2,
                                FullFileName2
                            );
                        }
                        catch (Exception exception)
                        {
                            Logger.Error(exception);
                            _errorMessageFromDevice = $"{AnaSevenText.MessageFromTheDevice}: {exception.Message}.";
                            AnaSevenExecutorState = AnaSevenExecutorState.SendingConfigFileError;
                            break;
                        }
                    }
                    // Same gating for slot 3, using threshold 2 and FileName3.
                    if ((!IsDeveloperMode
                         && AmountOfToolFiles > 2)
                        || (IsDeveloperMode && FileName3?.Length > 0))
                    {
                        AnaSevenExecutorState = AnaSevenExecutorState.OpenAndSendConfigFileState;
                        try
                        {
                            await _deviceCommunication.PushFile(
                                CancellationTokenSource.Token,
                                DeviceFileSystem.Import,
                                FileName3,
                                FullFileName3
                            );
                        }
                        catch (Exception exception)
                        {
                            Logger.Error(exception);
                            _errorMessageFromDevice = $"{AnaSevenText.MessageFromTheDevice}: {exception.Message}.";
                            AnaSevenExecutorState = AnaSevenExecutorState.SendingConfigFileError;
                            break;
                        }
                    }

                    try
                    {
                        // RunningState is set before the method starts. This lets a Done event
                        // move the state to ReadingResultState even if no Running event is seen
                        // first. Clearing _method keeps the polling task idle until the new handle
                        // is stored.
                        AnaSevenExecutorState = AnaSevenExecutorState.RunningState;
                        _method = null;
                        _method = await _deviceCommunication.ExecuteMethodAsync(
                            CancellationTokenSource.Token,
                            MethodName,
                            MethodComment
                        );
                        _method.RegisterEventHandler(_method_StateChanged);
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception.Message);
                        _errorMessageFromDevice =
                            $"{AnaSevenText.MessageFromTheDevice}: {exception.Message}.";
                        AnaSevenExecutorState = AnaSevenExecutorState.ErrorState;
                    }
                    break;

                // Every error-type state and the cancelled state end the activity on the next
                // call, without writing a record.
                case AnaSevenExecutorState.ErrorState:
                case AnaSevenExecutorState.ReadingResultError:
                case AnaSevenExecutorState.SendingConfigFileError:
                case AnaSevenExecutorState.MethodCancelledState:
                case AnaSevenExecutorState.StartMethodErrorState:
                    AnaSevenExecutorState = AnaSevenExecutorState.FinishedState;
                    RaiseCompleted();
                    break;

                case AnaSevenExecutorState.MethodFinishedState:
                    // FinishedState is set before cleanup. Cleanup errors are ignored, so the
                    // record is always written and completion is always raised after a finished
                    // method.
                    AnaSevenExecutorState = AnaSevenExecutorState.FinishedState;
                    try
                    {
                        await _deviceCommunication.CancelAsync(CancellationTokenSource.Token);
                        await _deviceCommunication.CleanUpAsync(CancellationTokenSource.Token);
                    }
                    catch (Exception)
                    {
                        // Ignore
                    }
                    CreateRecord();
                    RaiseCompleted();
                    break;
                // Proceed takes no action in these states.
                case AnaSevenExecutorState.MissingFileError:
                    break;
                case AnaSevenExecutorState.AsFoundCertificateExists:
                    break;
                case AnaSevenExecutorState.ReadyToStartState:
                    break;
                case AnaSevenExecutorState.OpenAndSendConfigFileState:
                    break;
            }
        }

        /// <summary>
        /// Builds one report section from TestType and the current Result. Each active tool slot
        /// with a non-empty name gets a ConfigFileName item, and its file is copied into the temp
        /// folder, overwriting any earlier copy. The ResultFileName item comes last, and the
        /// section is written. Exceptions from the copies propagate; inside the polling loop they
        /// land in its catch and set ErrorState.
        /// </summary>
        protected void CreateCustomerReportEntry(string resultFileName)
        {
            var section = CreateReportSection();
            CustomerReportFunctions.Interfaces.ICustomerReportItem item;

            var baseDir = CommonBaseConstants.CertificateTempPath;
            if (!Directory.Exists(baseDir))
            {
                Directory.CreateDirectory(baseDir);
            }

            if (AmountOfToolFiles > 0
               && !string.IsNullOrEmpty(FileName)) //toolfile 1
            {
                item = new Text("ConfigFileName1", "", FileName);
                section.addChild(ref item);
                File.Copy(FullFileName, Path.Combine(baseDir, FileName), true); //save toolfile 1
            }

            if (AmountOfToolFiles > 1
           && !string.IsNullOrEmpty(FileName2)) //toolfile 2
            {
                item = new Text("ConfigFileName2", "", FileName2);
                section.addChild(ref item);
                File.Copy(FullFileName2, Path.Combine(baseDir, FileName2), true); //save toolfile 2
            }

            if (AmountOfToolFiles > 2
           && !string.IsNullOrEmpty(FileName3)) //toolfile 3
            {
                item = new Text("ConfigFileName3", "", FileName3);
                section.addChild(ref item);
                File.Copy(FullFileName3, Path.Combine(baseDir, FileName3), true); //save toolfile 3
            }

            item = new Text("ResultFileName", "", resultFileName);
            section.addChild(ref item);
            _customerReportFileHandler.AddDataToFile(section);
        }

        /// <summary>
        /// The section name is the TestType name, the middle argument is empty and the third is
        /// Result's name.
        /// </summary>
        private Section CreateReportSection()
        {
            return new Section(
                TestType.ToString(),
                "",
                Result.ToString());
        }

        /// <summary>
        /// The record is keyed by the runtime type's full name and contains everything the parsers
        /// appended to _formattedResult during this activation.
        /// </summary>
        private void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(_formattedResult);
            _recordService.FinishRecord(ActivityNameTextIdForRecords);
        }

        /// <summary>
        /// Joins the value and the unit's display Name, resolved with the invariant culture, using
        /// a single space. A value 4.01 with a unit whose Name is U gives "4.01 U".
        /// </summary>
        private static string GetMergedValueAndUnitString(decfloat value, ECommonUnit unit)
        {
            var valueConverter = new EnumToDisplayAttributeConverter();
            return $"{value} {valueConverter.Convert(unit, typeof(ECommonUnit), "Name", CultureInfo.InvariantCulture)}";
        }

        /// <summary>
        /// Casts the first resource to MFCalibTestOutputRecord and lists its outputs. Here
        /// output_list is read without a null check. Any load or cast failure returns Failed and
        /// appends nothing. A row failure leaves the rows already added and keeps Failed, because
        /// result is assigned only after the loop.
        /// </summary>
        private void CreateTestRecordDataSection(string path, out ExecutorResult result)
        {
            result = ExecutorResult.Failed;
            List<CalibTestOutputRecord> records;
            try
            {
                records = ((MFCalibTestOutputRecord)PdkDbUtility.LoadPdkDb(path).resources[0]).output_list
                                .ToList();
            }
            catch (Exception)
            {
                // ignored
                return;
            }
            _formattedResult.AppendTitle(new Record.Title { Key = "Activities:Results" });
            _formattedResult.AppendTableHeader(
                new Record.TableHeaderFixedEqualWidth
                {
                    Keys = new[]
                    {
                            "Activities:ExpectedValue",
                            "Activities:AppliedValue",
                            "Activities:MeasuredValue",
                            "Activities:MaxTolerance",
                            "Activities:Passed"
                    }
                }
            );
            try
            {
                var allValuesAreBelowTolerance = true;
                foreach (var record in records)
                {
                    _formattedResult.AppendTableRow(
                        new Record.TableRowFixedEqualWidth
                        {
                            Values = new[]
                            {
                                    GetMergedValueAndUnitString(record.theory_value, record.theory_unit),
                                    GetMergedValueAndUnitString(record.applied_value, record.applied_unit),
                                    GetMergedValueAndUnitString(record.measured_value, record.measured_unit),
                                    GetMergedValueAndUnitString(record.tolerance, record.tolerance_unit),
                                    record.result.ToString()
                            }
                        }
                    );
                    // A single row with result false makes the run Failed. An empty list keeps the
                    // flag true and gives Passed.
                    allValuesAreBelowTolerance &= record.result;
                }
                result = allValuesAreBelowTolerance
                            ? ExecutorResult.Passed
                            : ExecutorResult.Failed;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Unlike the test parsers, the verdict comes from the record's overall result flag, not
        /// from the rows. A null output_list gives a title and header with no rows but keeps that
        /// verdict.
        /// </summary>
        private void CreateAdjustRecordDataSection(string path, out ExecutorResult result)
        {
            result = ExecutorResult.Failed;
            List<AdjustpHOutputRecord> records;
            try
            {
                var mfRecord = (MFAdjustpHOutputRecord)PdkDbUtility.LoadPdkDb(path).resources[0];
                records = mfRecord.output_list?.ToList();
                result = mfRecord.result ? ExecutorResult.Passed : ExecutorResult.Failed;
            }
            catch (Exception)
            {
                // ignored
                return;
            }
            _formattedResult.AppendTitle(
                new Record.Title
                {
                    Key = "Activities:Results"
                }
            );

            _formattedResult.AppendTableHeader(
                new Record.TableHeaderFixedEqualWidth
                {
                    Keys = new[]
                    {
                            "Activities:NominalValue",
                            "Activities:ExpectedValue",
                            "Activities:MeasuredValue",
                            "Activities:Offset",
                            "Activities:Slope"
                    }
                }
            );

            try
            {
                if (records != null)
                    foreach (var record in records)
                    {
                        _formattedResult.AppendTableRow(
                            new Record.TableRowFixedEqualWidth
                            {
                                Values = new[]
                                {
                                        GetMergedValueAndUnitString(record.theory_value, record.theory_unit),
                                        GetMergedValueAndUnitString(record.applied_value, record.applied_unit),
                                        GetMergedValueAndUnitString(record.measured_value, record.measured_unit),
                                        record.offset.ToString(),
                                        record.slope.ToString()
                                }
                            }
                        );
                    }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Like the calibration test parser, but a null output_list is tolerated. In that case no
        /// rows are added, and the flag stays true, giving Passed. The last column holds the keys
        /// "Balance:True" or "Balance:False" rather than the raw bool.
        /// </summary>
        protected void CreateSensorTestRecordDataSection(string path, out ExecutorResult result)
        {
            result = ExecutorResult.Failed;
            List<SensorTestOutputRecord> records;
            try
            {
                records = ((MFSensorTestOutputRecord)PdkDbUtility.LoadPdkDb(path).resources[0]).output_list
                                ?.ToList();
            }
            catch (Exception)
            {
                // ignored
                return;
            }
            _formattedResult.AppendTitle(new Record.Title { Key = "Activities:Results" });
            _formattedResult.AppendTableHeader(
                new Record.TableHeaderFixedEqualWidth
                {
                    Keys = new[]
                    {
                            "Activities:ServiceSensorTestType",
                            "Activities:TemperatureSensorType",
                            "Activities:ExpectedValue",
                            "Activities:AppliedValue",
                            "Activities:MeasuredValue",
                            "Activities:MaxTolerance",
                            "Activities:Passed"
                    }
                }
            );
            try
            {
                var allValuesAreBelowTolerance = true;

                if (records != null)
                    foreach (var record in records)
                    {
                        _formattedResult.AppendTableRow(
                            new Record.TableRowFixedEqualWidth
                            {
                                Values = new[]
                                {
                                        record.test_type.GetKey(),
                                        record.temperature_type.GetKey(),
                                        GetMergedValueAndUnitString(record.theory_value, record.theory_unit),
                                        GetMergedValueAndUnitString(record.applied_value, record.applied_unit),
                                        GetMergedValueAndUnitString(record.measured_value, record.measured_unit),
                                        GetMergedValueAndUnitString(record.tolerance, record.tolerance_unit),
                                        record.result ? "Balance:True" : "Balance:False"
                                }
                            }
                        );
                        allValuesAreBelowTolerance &= record.result;
                    }
                result = allValuesAreBelowTolerance
                            ? ExecutorResult.Passed
                            : ExecutorResult.Failed;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Interface results count as passing when each item is Pass or NotTested. For example,
        /// Pass plus NotTested gives Passed, while any other test_result value gives Failed.
        /// </summary>
        private void CreateInterfaceTestRecordDataSection(string path, out ExecutorResult result)
        {
            result = ExecutorResult.Failed;
            List<InterfaceTestRecord> records;
            try
            {
                records = ((MFInterfaceTestRecord)PdkDbUtility.LoadPdkDb(path).resources[0]).result_list
                                ?.ToList();
            }
            catch (Exception)
            {
                // ignored
                return;
            }
            _formattedResult.AppendTitle(new Record.Title { Key = "Activities:Results" });
            _formattedResult.AppendTableHeader(
                new Record.TableHeaderFixedEqualWidth
                {
                    Keys = new[]
                    {
                            "Activities:TestItem",
                            "Activities:Result"
                    }
                }
            );
            try
            {
                bool allTestsPassed = true;

                if (records != null)
                    foreach (var record in records)
                    {
                        _formattedResult.AppendTableRow(
                            new Record.TableRowFixedEqualWidth
                            {
                                Values = new[]
                                {
                                        record.test_item.GetKey(),
                                        record.test_result.GetKey()
                                }
                            }
                        );
                        allTestsPassed &= record.test_result == ETestResult.eTestResult_NotTested
                                          || record.test_result == ETestResult.eTestResult_Pass;
                    }
                result = allTestsPassed
                            ? ExecutorResult.Passed
                            : ExecutorResult.Failed;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Writes two tables, resistor then temperature, each with slope and offset. The verdict
        /// comes from the record's result flag. Each table has its own try, so a failure in the
        /// resistor rows still lets the temperature title and rows follow.
        /// </summary>
        private void CreateAdjustCondOutputRecordDataSection(string path, out ExecutorResult result)
        {
            result = ExecutorResult.Failed;
            List<AdjustCondOutputRecord> resisRecords, tempRecords;
            MFAdjustCondOutputRecord data;

            try
            {
                data = (MFAdjustCondOutputRecord)PdkDbUtility.LoadPdkDb(path).resources[0];
                resisRecords = data.resis_output_list?.ToList();
                tempRecords = data.temperature_output_list?.ToList();
                result = data.result ? ExecutorResult.Passed : ExecutorResult.Failed;
            }
            catch (Exception)
            {
                // ignored
                return;
            }
            _formattedResult.AppendTitle(new Record.Title { Key = "Activities:ResultsResistor" });
            _formattedResult.AppendTableHeader(
                new Record.TableHeaderFixedEqualWidth
                {
                    Keys = new[]
                    {
                            "Activities:Slope",
                            "Activities:Offset"
                    }
                }
            );
            try
            {
                if (resisRecords != null)
                    foreach (var record in resisRecords)
                    {
                        _formattedResult.AppendTableRow(
                            new Record.TableRowFixedEqualWidth
                            {
                                Values = new[]
                                {
                                        record.slope.ToString(),
                                        record.offset.ToString()
                                }
                            }
                        );
                    }
            }
            catch (Exception)
            {
                // ignored
            }
            _formattedResult.AppendTitle(new Record.Title { Key = "Activities:ResultsTemperature" });
            _formattedResult.AppendTableHeader(
                new Record.TableHeaderFixedEqualWidth
                {
                    Keys = new[]
                    {
                            "Activities:Slope",
                            "Activities:Offset"
                    }
                }
            );
            try
            {
                if (tempRecords != null)
                    foreach (var record in tempRecords)
                    {
                        _formattedResult.AppendTableRow(
                            new Record.TableRowFixedEqualWidth
                            {
                                Values = new[]
                                {
                                        record.slope.ToString(),
                                        record.offset.ToString()
                                }
                            }
                        );
                    }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #endregion Record

        #region XML
        /// <summary>
        /// Deserializes a file from the certificate temp folder into T. DTD processing is
        /// prohibited and no resolver is set, so a file containing a DTD throws instead of being
        /// read. Read and deserialize exceptions propagate to the caller.
        /// </summary>
        private T ReadXml<T>(string fileName)
        {
            var baseDir = CommonBaseConstants.CertificateTempPath;
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StreamReader(Path.Combine(baseDir, fileName)))
            using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                return (T)serializer.Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// Wraps the deserialized object of type T in GenericResultClass.
        /// </summary>
        protected GenericResultClass<T> GetDataFromXmlFile<T>(string fileName)
        {
            return new GenericResultClass<T>(ReadXml<T>(fileName));
        }

        #endregion XML

        #region Misc

        /// <summary>
        /// Set by any non-null assignment to the file name properties and never cleared in this
        /// class.
        /// </summary>
        public bool AreDataModified
        {
            get => _areDataModified;
            set => _areDataModified = value;
        }
        private bool _areDataModified;
        /// <summary>
        /// True once file data was set, or once the state has moved past the idle states. Past
        /// those states means anything other than initialize, default, file selection, cancelled or
        /// missing file. For example, a finished run in FinishedState still reports unsaved data.
        /// </summary>
        public override bool HasUnsavedData => AreDataModified ||
                (AnaSevenExecutorState != AnaSevenExecutorState.InitializeState &&
                AnaSevenExecutorState != default(AnaSevenExecutorState) &&
                AnaSevenExecutorState != AnaSevenExecutorState.SelectConfigFileState &&
                AnaSevenExecutorState != AnaSevenExecutorState.MethodCancelledState &&
                AnaSevenExecutorState != AnaSevenExecutorState.MissingFileError);

        /// <summary>
        /// A null handler turns customer report entries off for both the result path and the cancel
        /// path.
        /// </summary>
        public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            _needsCustomerReportEntry = customerReportFileHandler != null;
            _customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Each active slot contributes its label and file signature, unless developer mode is on.
        /// The config data folder is created if absent, then searched at its top level for each
        /// signature. The result is true only when every slot found at least one file. With no
        /// slots, or in developer mode, the result is true and MissingConfigFileList is empty.
        /// </summary>
        private bool CheckIfConfigFilesExist()
        {
            var outcome = true;
            var missingConfigFileList = new List<string>();
            var tools = new List<KeyValuePair<string, string>>();
            if ((AmountOfToolFiles >= 1) && !IsDeveloperMode)
            {
                tools.Add(new KeyValuePair<string, string>(ToolText1, FileSignature1));
            }

            if ((AmountOfToolFiles >= 2) && !IsDeveloperMode)
            {
                tools.Add(new KeyValuePair<string, string>(ToolText2, FileSignature2));
            }

            if ((AmountOfToolFiles >= 3) && !IsDeveloperMode)
            {
                tools.Add(new KeyValuePair<string, string>(ToolText3, FileSignature3));
            }

            var pathToConfigData = CommonBaseConstants.ConfigDataPath;
            if (!Directory.Exists(pathToConfigData))
            {
                Directory.CreateDirectory(pathToConfigData);
            }

            foreach (var tool in tools)
            {
                var fileExists = Directory.GetFiles(pathToConfigData,
                    $"*{tool.Value}*.*").Length != 0;
                // One missing slot makes the overall result false, but the remaining slots are
                // still checked so every missing label gets listed.
                outcome &= fileExists;

                if (!fileExists)
                {
                    missingConfigFileList.Add(tool.Key);
                }
            }
            MissingConfigFileList = missingConfigFileList;
            
            return outcome;
        }

        #endregion Misc
    }
}
