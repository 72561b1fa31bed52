/*
 * Runs one Aquarius test on a connected device as a state machine held in AquariusExecutorState,
 * which listeners follow through property-change notifications. Activation looks up the method
 * name for TestType, starts a polling task and waits in SelectConfigFileState. Each Proceed call
 * then moves it one step: it pushes up to AmountOfToolFiles config files, starts the device method
 * and registers for its state events. Method events and the method executor's property changes
 * both write the state, and the poller reads results once ReadingResultState is reached. A later
 * Proceed writes the record or ends an error or cancel path in FinishedState, then raises
 * completion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Xml.Serialization;

using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.Record;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    /// <summary>
    /// Abstract base for Aquarius test activities. It implements IReportActivity so a customer
    /// report handler can be passed in through SetCustomerReportFileHandler.
    /// </summary>
    public abstract class ExecutorBaseActivity : BaseActivity, IReportActivity
    {
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Text id translated by Name. CreateRecord also uses it untranslated as the key that
        /// closes the record.
        /// </summary>
        public abstract string ActivityNameTextId { get; }

        /// <summary>
        /// Bare name of the first tool config file. It is the name used on the device and in the
        /// report.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Local path of the first config file. PushFile reads from it, and
        /// CreateCustomerReportEntry copies from it.
        /// </summary>
        private string _fullFileName;

        /// <summary>
        /// Second file pair, used only when AmountOfToolFiles is at least 2.
        /// </summary>
        private string _fileName2;

        private string _fullFileName2;

        /// <summary>
        /// Third file pair, used only when AmountOfToolFiles is at least 3.
        /// </summary>
        private string _fileName3;

        private string _fullFileName3;

        /// <summary>
        /// Handle to the running device method, or null when none is held. The poller checks it
        /// before reading errors or results, and CleanupMethod releases and nulls it.
        /// </summary>
        private ServiceInterface.IMethod _method;

        /// <summary>
        /// Second stop condition of the polling loop, next to the cancellation token. It is set
        /// when the poller starts reading results and by CleanupMethod, and only
        /// RestartBackgroundWorker clears it.
        /// </summary>
        private bool _stopWorker;

        /// <summary>
        /// 1 - ToolText1 only
        /// 2 - ToolText1 and ToolText2
        /// 3 - ToolText1, ToolText2 and ToolText3
        /// </summary>
        public int AmountOfToolFiles;

        /// <summary>
        /// The test's type. Used to get the correct text for the method name.
        /// </summary>
        protected abstract AquariusTest TestType { get; }

        /// <summary>
        /// Derived tests implement this to write their result content for the given file path into
        /// a FormattedResult.
        /// </summary>
        protected abstract void AddResultsToRecord(FormattedResult formattedResult, string fullPath);

        /// <summary>
        /// Sealed so every derived activity shows the translated ActivityNameTextId. The
        /// translation is redone on each read.
        /// </summary>
        public sealed override string Name
        {
            get { return LocalizationManager.Translate(ActivityNameTextId); }
        }

        /// <summary>
        /// The Aquarius method name
        /// </summary>
        protected string MethodName { get; set; } = "";

        /// <summary>
        /// The comment written when the method starts.
        /// </summary>
        protected string MethodComment { get; set; } = "";

        /// <summary>
        /// Record content for the current run. It is replaced when a method starts, and
        /// CreateRecord fills in a default title and result if it is still empty.
        /// </summary>
        private FormattedResult _formattedResult = new FormattedResult();

        /// <summary>
        /// Core whose CoreState tells whether a device session is open. The constructor also gives
        /// it ClosingHandler.
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// Device link used to push config files, start the method and disconnect after a polling
        /// failure.
        /// </summary>
        private readonly IDeviceCommunication _deviceCommunication;

        /// <summary>
        /// Executor whose state changes are mirrored into AquariusExecutorState by
        /// MethodExecutor_PropertyChanged.
        /// </summary>
        private readonly IMethodExecutor _methodExecutor;

        /// <summary>
        /// Set by the first UpdateContent call and read only there.
        /// </summary>
        private bool _connectRecordCreated;

        /// <summary>
        /// Starts with every AquariusMethods value in enum order. The protected setter of
        /// AquariusMethodsList can replace it.
        /// </summary>
        private IList<AquariusMethods> _aquariusMethodCollection = Enum.GetValues(typeof(AquariusMethods)).Cast<AquariusMethods>().ToList();

        private ServiceInterface.IInstrumentInfo _instrumentInfo;

        private IRecordService _recordService;

        /// <summary>
        /// Backing field of the state machine. Write it through AquariusExecutorState so listeners
        /// are notified.
        /// </summary>
        private AquariusExecutorState _aquariusExecutorState = AquariusExecutorState.InitializeState;

        /// <summary>
        /// True once a non-null report handler is set. OnCancelAsync then writes a section that
        /// holds only the test type and result.
        /// </summary>
        private bool _needsCustomerReportEntry;

        /// <summary>
        /// Error text exposed to the user. It comes from the method executor, from exceptions
        /// caught here, or from the connection-failed text.
        /// </summary>
        private string _errorMessageFromDevice;

        private AquariusMethods _selectedAquariusMethod;

        /// <summary>
        /// Set by any file name setter that receives a non-null value. Once set, HasUnsavedData is
        /// true in every state.
        /// </summary>
        private bool _areDataModified = false;

        /// <summary>
        /// Subscribes to executor state changes at construction, so they reach this activity even
        /// before activation.
        /// </summary>
        public ExecutorBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IMethodExecutor methodExecutor, IRecordService recordService)
        {
            _core = core;
            _core.Context.ClosingHandler = ClosingHandler;

            _deviceCommunication = deviceCommunication;
            _methodExecutor = methodExecutor;
            _recordService = recordService;
            _methodExecutor.PropertyChanged += MethodExecutor_PropertyChanged;
        }

        /// <summary>
        /// This event handler reacts to changes to the states of the internal method executor.
        /// </summary>
        private void MethodExecutor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any PropertyChanged event, whatever property it names, triggers this mapping onto
            // the same-named AquariusExecutorState. For the four error states the executor's
            // message is copied first, so it is in place when listeners see the new state. An
            // executor state with no case here leaves the current state unchanged.
            switch (_methodExecutor.MethodExecutorState)
            {
                case MethodExecutorState.ErrorState:
                    _errorMessageFromDevice = _methodExecutor.ErrorMessageFromDevice;
                    AquariusExecutorState = AquariusExecutorState.ErrorState;
                    break;

                case MethodExecutorState.ExecuteMethodErrorState:
                    _errorMessageFromDevice = _methodExecutor.ErrorMessageFromDevice;
                    AquariusExecutorState = AquariusExecutorState.ExecuteMethodErrorState;
                    break;

                case MethodExecutorState.FinishedState:
                    AquariusExecutorState = AquariusExecutorState.FinishedState;
                    break;

                case MethodExecutorState.InitializeState:
                    AquariusExecutorState = AquariusExecutorState.InitializeState;
                    break;

                case MethodExecutorState.MethodCancelledState:
                    AquariusExecutorState = AquariusExecutorState.MethodCancelledState;
                    break;

                case MethodExecutorState.MethodFinishedState:
                    AquariusExecutorState = AquariusExecutorState.MethodFinishedState;
                    break;

                case MethodExecutorState.OpenAndSendConfigFileState:
                    AquariusExecutorState = AquariusExecutorState.OpenAndSendConfigFileState;
                    break;

                case MethodExecutorState.PreparingDeviceBeforeExecuting:
                    AquariusExecutorState = AquariusExecutorState.PreparingDeviceBeforeExecuting;
                    break;

                case MethodExecutorState.ReadingResultError:
                    _errorMessageFromDevice = _methodExecutor.ErrorMessageFromDevice;
                    AquariusExecutorState = AquariusExecutorState.ReadingResultError;
                    break;

                case MethodExecutorState.ReadingResultState:
                    AquariusExecutorState = AquariusExecutorState.ReadingResultState;
                    break;

                case MethodExecutorState.RunningState:
                    AquariusExecutorState = AquariusExecutorState.RunningState;
                    break;

                case MethodExecutorState.SelectConfigFileState:
                    AquariusExecutorState = AquariusExecutorState.SelectConfigFileState;
                    break;

                case MethodExecutorState.StartMethodErrorState:
                    _errorMessageFromDevice = _methodExecutor.ErrorMessageFromDevice;
                    AquariusExecutorState = AquariusExecutorState.StartMethodErrorState;
                    break;
            }
        }

        /// <summary>
        /// Registered handler for changes to the status of the method. Used to get notification of when a method is finished.
        /// </summary>
        private void _method_StateChanged(object sender, ServiceInterface.MethodStateEventArgs e)
        {
            // May run on whatever thread the method raises events on. Exceptions are logged so
            // they never reach the event source.
            try
            {
                Logger.Debug($"Method state changed to: {e.State}");
                // Only Running and Done change the state. Every other method state is just logged.
                switch (e.State)
                {
                    case ServiceInterface.MethodState.Running:
                        AquariusExecutorState = AquariusExecutorState.RunningState;
                        break;

                    case ServiceInterface.MethodState.Done:
                        // If the current state is RunningState it means that the background worker
                        // haven't have had the time to notice that the method is done.
                        if (AquariusExecutorState == AquariusExecutorState.RunningState)
                        {
                            // ReadingResultState is what the poller waits for. If the state has
                            // already moved elsewhere, such as to an error or cancelled state,
                            // Done is ignored.
                            AquariusExecutorState = AquariusExecutorState.ReadingResultState;
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Restarts the background worker that checks for running methods and reads their results.
        /// </summary>
        protected void RestartBackgroundWorker()
        {
            // The flag must be cleared because the previous loop ended by setting it. The new loop
            // uses the activity's own token source, not the token passed at activation.
            _stopWorker = false;
            BackgroundWorker(50, CancellationTokenSource.Token);
        }

        /// <summary>
        /// Repeadly checks on if any method is finished so their results can be read.
        /// </summary>
        /// <param name="milliseconds">How often this check should be preformed.</param>
        /// <param name="cancellationToken"></param>
        private void BackgroundWorker(int milliseconds, CancellationToken cancellationToken)
        {
            // Fire-and-forget task whose Task is not kept, so failures are seen only through the
            // catch inside the loop. Each round checks the state and then waits the given
            // milliseconds. Cancelling the token during that outer wait throws out of the lambda
            // and ends the task.
            Task.Run(async () =>
            {
                while (!cancellationToken.IsCancellationRequested && !_stopWorker)
                {
                    ServiceInterface.IMethodResult[] methodResults = null;
                    try
                    {
                        if (_method != null && AquariusExecutorState == AquariusExecutorState.ReadingResultState)
                        {
                            // Setting the flag first makes this the last round. Results are read
                            // at most once per loop, and reading again needs
                            // RestartBackgroundWorker.
                            _stopWorker = true;

                            // A cancellation during this wait is caught below like any other
                            // exception, so it also leads to ErrorState and a disconnect.
                            await Task.Delay(2000, cancellationToken);

                            // _method is checked again because CleanupMethod on another path may
                            // have nulled it during the delay. A reported method error ends the
                            // run as cancelled instead of reading results.
                            if (_method != null && _method.GetError() != ServiceInterface.MethodError.NoError)
                            {
                                CleanupMethod();
                                AquariusExecutorState = AquariusExecutorState.MethodCancelledState;
                                Result = ExecutorResult.Cancelled;
                                // Leaves the loop at once, skipping the delay at the end of the
                                // round.
                                break;
                            }

                            if (_method != null)
                            {
                                // The results are read into an array before the state changes, so
                                // the catch can log their file names if a later step throws.
                                methodResults = _method.GetResults().ToArray();
                            }

                            // Tells Proceed that results are ready; the next Proceed call writes
                            // the record.
                            AquariusExecutorState = AquariusExecutorState.MethodFinishedState;
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Debug($"last state = {AquariusExecutorState}");
                        Logger.Error(exception);
                        if (methodResults != null)
                        {
                            Logger.Debug("Contents of results");
                            for (int i = 0; i < methodResults.Length; i++)
                            {
                                Logger.Debug($"{methodResults[i].FileName}");
                            }
                            Logger.Debug("---End---");
                        }
                        else
                        {
                            Logger.Debug("methodResults = null");
                        }
                        // Any failure in a round ends the run in ErrorState with a Cancelled
                        // result. If _stopWorker was already set, the loop exits after the delay.
                        _errorMessageFromDevice = $"{AquariusText.MessageFromTheDevice}: {exception.Message}.";
                        AquariusExecutorState = AquariusExecutorState.ErrorState;
                        Result = ExecutorResult.Cancelled;
                        // Uses CancellationToken.None so the disconnect still runs when the
                        // activity's token caused the failure.
                        await _deviceCommunication.DisconnectAsync(CancellationToken.None);
                    }
                    await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), cancellationToken);
                    // Cleared so the next round's catch cannot log stale results.
                    methodResults = null;
                }
            }, cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Runs before the try block, so a failure here is not turned into
            // StartMethodErrorState.
            MethodName = AquariusConstants.MethodName[TestType];
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";

            // initate the state machine
            try
            {
                // CheckCoreState refreshes content only during a device session and raises
                // IsConnected in every case.
                AquariusExecutorState = AquariusExecutorState.InitializeState;
                await CheckCoreState().ConfigureAwait(true);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                // An activation failure shows up as StartMethodErrorState, which Proceed ends like
                // the other error states.
                _errorMessageFromDevice = $"{exception.Message}.";
                AquariusExecutorState = AquariusExecutorState.StartMethodErrorState;
            }
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Resets the selection on every activation.
            SelectedAquariusMethod = AquariusMethods.SpHSDNone;
            // The poll uses the activation token; cancelling that token ends the loop.
            BackgroundWorker(50, cancellationToken);
            await base.OnActivatedAsync(cancellationToken);

            // Set after base activation, so the run waits in SelectConfigFileState for the first
            // Proceed call.
            AquariusExecutorState = AquariusExecutorState.SelectConfigFileState;
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Initialization needs an open device session. Otherwise ConnectionRequiredException
            // stops it before the base class runs.
            if (_core.CoreState != CoreState.DeviceSession)
            {
                throw new ConnectionRequiredException();
            }

            _deviceCommunication.PerformConnectionCheck(cancellationToken);

            return base.OnInitializeAsync(cancellationToken);
        }

        private async Task ClosingHandler(CancellationToken cancellationToken)
        {
            // Completes at once, so this activity never holds up closing.
            await Task.FromResult(0).ConfigureAwait(true);
        }

        /// <summary>
        /// An async void event handler, so exceptions must be caught here because none could reach
        /// the code that raised the event.
        /// </summary>
        protected async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await CheckCoreState().ConfigureAwait(true);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        protected async Task CheckCoreState()
        {
            // Refreshes only during a device session. Update failures are logged, not thrown, so
            // the IsConnected notification below still happens.
            if (_core.CoreState == CoreState.DeviceSession)
            {
                try
                {
                    await UpdateContent(CancellationTokenSource.Token).ConfigureAwait(true);
                }
                catch (Exception exception)
                {
                    Logger.Error("Updating content threw an exception", exception);
                }
            }
            RaisePropertyChanged(nameof(IsConnected));
        }

        protected override void OnDeactivate()
        {
            // Removes the core handler and cleans up the method executor.
            _core.CoreStateChanged -= _core_CoreStateChanged;
            _methodExecutor.Cleanup();
        }

        private void CleanupMethod()
        {
            // Does nothing when no method is held, so it can be called repeatedly from Proceed,
            // the poller and cancel. When a method is held it also stops the poller.
            if (_method != null)
            {
                _stopWorker = true;
                // Deregistering first means any state event raised by Cancel or Cleanup no longer
                // reaches _method_StateChanged.
                _method.DeregisterEventHandler(_method_StateChanged);
                try
                {
                    // Cancel and Cleanup errors are swallowed so that neither one keeps the
                    // reference below from being cleared.
                    _method.Cancel();
                }
                catch
                { }

                try
                {
                    _method.Cleanup();
                }
                catch
                { }

                _method = null;
            }
        }

        protected override async Task OnCancelAsync()
        {
            // The section is built before Result is set to Cancelled below, so it records the
            // Result value current at that moment.
            if (_needsCustomerReportEntry)
            {
                Section section = CreateReportSection();
                CustomerReportFileHandler.AddDataToFile(section);
            }
            CleanupMethod();
            _methodExecutor.Cleanup();
            Result = ExecutorResult.Cancelled;
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Completes synchronously; its only effect is setting _connectRecordCreated on the first
        /// call.
        /// </summary>
        public async Task UpdateContent(CancellationToken cancellationToken)
        {
            await Task.FromResult(0);
            if (!_connectRecordCreated)
            {
                _connectRecordCreated = true;
            }
        }

        public virtual async Task Proceed()
        {
            // Moves the machine one step per call. States with no case, such as RunningState or
            // FinishedState, make the call a no-op.
            switch (AquariusExecutorState)
            {
                case AquariusExecutorState.SelectConfigFileState:
                    // The connection is checked again because it can drop after activation. A lost
                    // connection goes straight to ErrorState without touching the device.
                    if (_core.CoreState != CoreState.DeviceSession)
                    {
                        _errorMessageFromDevice = AquariusText.ConnectionFailed;
                        AquariusExecutorState = AquariusExecutorState.ErrorState;
                        return;
                    }

                    AquariusExecutorState = AquariusExecutorState.PreparingDeviceBeforeExecuting;

                    // Drops any earlier method before the new run. If one was held this also stops
                    // the poller, so results of the new run are read only after
                    // RestartBackgroundWorker.
                    CleanupMethod();

                    // Files are pushed in order 1, 2, 3, each only when AmountOfToolFiles covers
                    // it; for example, 2 pushes FileName and FileName2. The first push that fails
                    // ends Proceed in ErrorState, skips the rest and leaves the method unstarted.
                    if (AmountOfToolFiles > 0)
                    {
                        AquariusExecutorState = AquariusExecutorState.OpenAndSendConfigFileState;
                        try
                        {
                            // Sends the local FullFileName to the device's Import file system
                            // under the bare FileName.
                            await _deviceCommunication.PushFile(CancellationTokenSource.Token, ServiceInterface.DeviceFileSystem.Import, FileName, FullFileName).ConfigureAwait(true);
                        }
                        catch (Exception exception)
                        {
                            Logger.Error(exception);
                            _errorMessageFromDevice = $"{AquariusText.MessageFromTheDevice}: {exception.Message}.";
                            AquariusExecutorState = AquariusExecutorState.ErrorState;
                            return;
                        }
                    }

                    if (AmountOfToolFiles > 1)
                    {
                        AquariusExecutorState = AquariusExecutorState.OpenAndSendConfigFileState;
                        try
                        {
                            await _deviceCommunication.PushFile(CancellationTokenSource.Token, ServiceInterface.DeviceFileSystem.Import, FileName2, FullFileName2).ConfigureAwait(true);
                        }
                        catch (Exception exception)
                        {
                            Logger.Error(exception);
                            _errorMessageFromDevice = $"{AquariusText.MessageFromTheDevice}: {exception.Message}.";
                            AquariusExecutorState = AquariusExecutorState.ErrorState;
                            return;
                        }
                    }

                    if (AmountOfToolFiles > 2)
                    {
                        AquariusExecutorState = AquariusExecutorState.OpenAndSendConfigFileState;
                        try
                        {
                            await _deviceCommunication.PushFile(CancellationTokenSource.Token, ServiceInterface.DeviceFileSystem.Import, FileName3, FullFileName3).ConfigureAwait(true);
                        }
                        catch (Exception exception)
                        {
                            Logger.Error(exception);
                            _errorMessageFromDevice = $"{AquariusText.MessageFromTheDevice}: {exception.Message}.";
                            AquariusExecutorState = AquariusExecutorState.ErrorState;
                            return;
                        }
                    }

                    try
                    {
                        // Nulled before the await so the poller sees no method while the new one
                        // is starting.
                        _method = null;
                        _formattedResult = new FormattedResult();
                        // Opens the record before the method starts. CreateRecord closes it on the
                        // normal finish path.
                        _recordService.StartRecord(GetType().FullName);

                        _method = await _deviceCommunication.ExecuteMethodAsync(CancellationTokenSource.Token, MethodName, MethodComment).ConfigureAwait(true);

                        // The state is set before registering, so a Done event that arrives later
                        // finds RunningState and becomes ReadingResultState.
                        AquariusExecutorState = AquariusExecutorState.RunningState;
                        _method.RegisterEventHandler(_method_StateChanged);
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception.Message);
                        _errorMessageFromDevice = $"{AquariusText.MessageFromTheDevice}: {exception.Message}.";
                        // This exact, case-sensitive device failure text selects
                        // ExecuteMethodErrorState. Any other exception text gives ErrorState.
                        if (exception.Message == "The operation failed on the device")
                        {
                            AquariusExecutorState = AquariusExecutorState.ExecuteMethodErrorState;
                        }
                        else
                        {
                            AquariusExecutorState = AquariusExecutorState.ErrorState;
                        }
                    }
                    break;

                case AquariusExecutorState.MethodFinishedState:
                    // Normal finish: set the state, release the method, write the record, then
                    // raise completion.
                    AquariusExecutorState = AquariusExecutorState.FinishedState;
                    CleanupMethod();
                    CreateRecord();
                    RaiseCompleted();
                    break;

                // Every error state ends the same way, without writing a record.
                case AquariusExecutorState.ErrorState:
                case AquariusExecutorState.ReadingResultError:
                case AquariusExecutorState.StartMethodErrorState:
                case AquariusExecutorState.ExecuteMethodErrorState:
                    AquariusExecutorState = AquariusExecutorState.FinishedState;
                    CleanupMethod();
                    RaiseCompleted();
                    break;

                case AquariusExecutorState.MethodCancelledState:
                    // On the cancel path the poller has already released the method, so only
                    // completion is raised here.
                    AquariusExecutorState = AquariusExecutorState.FinishedState;
                    RaiseCompleted();
                    break;
            }
        }

        protected virtual void CreateCustomerReportEntry(string resultFileName, List<string> chartList = null)
        {
            // Builds one report section listing the config files in use, the result file and any
            // chart files. It copies the config files into the certificate temp folder,
            // overwriting existing copies. A failing copy throws before the section reaches the
            // report handler.
            Section section = CreateReportSection();
            string folderPath = CommonBaseConstants.CertificateTempPath;

            // Create directory if it doesn't exist
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // A file is listed only when AmountOfToolFiles covers it and its name is set. For
            // example, AmountOfToolFiles 3 with an empty FileName2 lists and copies files 1 and 3.
            if (AmountOfToolFiles > 0 && !string.IsNullOrEmpty(FileName))
            {
                ICustomerReportItem item = new Text("ConfigFileName1", "", FileName);
                section.addChild(ref item);

                File.Copy(FullFileName, Path.Combine(folderPath, FileName), true);
            }

            if (AmountOfToolFiles > 1 && !string.IsNullOrEmpty(FileName2))
            {
                ICustomerReportItem item = new Text("ConfigFileName2", "", FileName2);
                section.addChild(ref item);

                File.Copy(FullFileName2, Path.Combine(folderPath, FileName2), true);
            }

            if (AmountOfToolFiles > 2 && !string.IsNullOrEmpty(FileName3))
            {
                ICustomerReportItem item = new Text("ConfigFileName3", "", FileName3);
                section.addChild(ref item);

                File.Copy(FullFileName3, Path.Combine(folderPath, FileName3), true);
            }

            {
                // The result file name is always added, even when it is null or empty.
                ICustomerReportItem item = new Text("ResultFileName", "", resultFileName);
                section.addChild(ref item);
            }

            if (chartList != null)
            {
                // Add chart files
                for (int i = 0; i < chartList.Count; i++)
                {
                    // Chart items are numbered from 0 in list order, giving ResultChartFileName0,
                    // ResultChartFileName1 and so on.
                    ICustomerReportItem item = new Text($"ResultChartFileName{i}", "", chartList[i]);
                    section.addChild(ref item);
                }
            }

            CustomerReportFileHandler.AddDataToFile(section);
        }

        protected Section CreateReportSection()
        {
            // The section is named after the test type and holds Result as read at the moment of
            // the call.
            return new Section(TestType.ToString(), "", Result.ToString());
        }

        #region Property changes

        public bool AreDataModified
        {
            get { return _areDataModified; }
            set { _areDataModified = value; }
        }

        public override bool HasUnsavedData
        {
            // True after any file name change, or in any state other than InitializeState,
            // ErrorState, SelectConfigFileState and MethodCancelledState. For example,
            // FinishedState and RunningState report unsaved data, while ErrorState alone does not.
            get { return AreDataModified || (AquariusExecutorState != AquariusExecutorState.InitializeState && AquariusExecutorState != AquariusExecutorState.ErrorState && AquariusExecutorState != AquariusExecutorState.SelectConfigFileState && AquariusExecutorState != AquariusExecutorState.MethodCancelledState); }
        }

        public IList<AquariusMethods> AquariusMethodsList
        {
            get { return _aquariusMethodCollection; }
            protected set
            {
                // For List<T> values, Equals compares references, so assigning a different list
                // with the same items still notifies.
                if (!Equals(value, _aquariusMethodCollection))
                {
                    _aquariusMethodCollection = value;
                    RaisePropertyChanged(nameof(AquariusMethodsList));
                }
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                // The value is stored and announced before validation, so an empty name replaces
                // the old one even when the setter then throws. Empty strings set AreDataModified
                // too; only null skips it.
                _fileName = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged(nameof(FileName));

                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 0)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        public string FullFileName
        {
            get { return _fullFileName; }
            set
            {
                // Same store-then-validate order as FileName, checked while AmountOfToolFiles is
                // at least 1.
                _fullFileName = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged(nameof(FullFileName));

                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 0)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        public string FileName2
        {
            get { return _fileName2; }
            set
            {
                // Same rules as FileName, but the empty check applies only when AmountOfToolFiles
                // is at least 2.
                _fileName2 = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged(nameof(FileName2));

                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 1)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        public string FullFileName2
        {
            get { return _fullFileName2; }
            set
            {
                _fullFileName2 = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged(nameof(FullFileName2));

                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 1)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        public string FileName3
        {
            get { return _fileName3; }
            set
            {
                // Same rules as FileName, but the empty check applies only when AmountOfToolFiles
                // is at least 3.
                _fileName3 = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged(nameof(FileName3));

                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 2)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        public string FullFileName3
        {
            get { return _fullFileName3; }
            set
            {
                _fullFileName3 = value;
                if (value != null)
                {
                    AreDataModified = true;
                }

                RaisePropertyChanged(nameof(FullFileName3));

                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 2)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }
            }
        }

        public virtual bool RunWithoutRefFile { get; set; } = false;

        #endregion Property changes

        private void CreateRecord()
        {
            // The record is closed under the untranslated text id, not the localized Name.
            var resultKey = ActivityNameTextId;
            // If nothing was added during the run, a title and the Result text are added so the
            // record has content.
            if (!_formattedResult.Items.Any())
            {
                _formattedResult.AppendTitle(new Title()
                {
                    Key = "Balance:Results"
                });

                _formattedResult.AppendParameter(new TranslatableParameter()
                {
                    Key = "Balance:Result",
                    Value = Result.ToString()
                });
            }

            _recordService.AppendPart(_formattedResult);
            _recordService.FinishRecord(resultKey);
        }

        private T ReadXml<T>(string fileName)
        {
            // Reads only from the certificate temp folder, so fileName is a bare name inside it.
            // The reader is disposed even when deserialization throws.
            using (StreamReader read = new StreamReader(Path.Combine(CommonBaseConstants.CertificateTempPath, fileName)))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(read);
            }
        }

        protected GenericResultClass<T> GetDataFromXmlFile<T>(string fileName)
        {
            // A missing file, or XML that does not match T, throws out to the caller.
            return new GenericResultClass<T>(ReadXml<T>(fileName));
        }

        public bool IsConnected
        {
            // Read from the core each time; CheckCoreState raises its change notification.
            get { return _core.CoreState == CoreState.DeviceSession; }
        }

        protected DataClassFormat ActualDataClassFormat { get; set; }

        protected ICustomerReportFileHandler CustomerReportFileHandler { get; private set; }

        public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            // Passing null turns off both the handler and the cancel-time report entry.
            _needsCustomerReportEntry = customerReportFileHandler != null;
            CustomerReportFileHandler = customerReportFileHandler;
        }

        public string ErrorMessageFromDevice
        {
            get { return _errorMessageFromDevice; }
        }

        private bool CheckIfConfigFilesExist()
        {
            // Checks that the config data folder holds at least one file matching the signature of
            // each tool in use. The folder is created first so the search never meets a missing
            // directory. With AmountOfToolFiles 0 there is nothing to check, so the result is true
            // and the missing list is empty.
            bool configFilesExist = true;
            List<string> fileNames = new List<string>();

            List<KeyValuePair<string, string>> argumentList = new List<KeyValuePair<string, string>>();
            if (AmountOfToolFiles >= 1)
            {
                argumentList.Add(new KeyValuePair<string, string>(ToolText1, FileSignature1));
            }
            if (AmountOfToolFiles >= 2)
            {
                argumentList.Add(new KeyValuePair<string, string>(ToolText2, FileSignature2));
            }
            if (AmountOfToolFiles >= 3)
            {
                argumentList.Add(new KeyValuePair<string, string>(ToolText3, FileSignature3));
            }

            string path = CommonBaseConstants.ConfigDataPath;
            // Create it if it doesn't exist
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            foreach (var argument in argumentList)
            {
                bool configFileExists = Directory.GetFiles(path, $"*{argument.Value}*.*").Length > 0;
                // The &= keeps checking every tool, so all missing ones are collected, not just
                // the first.
                configFilesExist &= configFileExists;
                if (!configFileExists)
                {
                    fileNames.Add(argument.Key);
                }
            }

            // Replaced on each call with the ToolText keys of the tools that have no matching
            // file.
            MissingConfigFileList = fileNames;

            return configFilesExist;
        }

        /// <summary>
        /// Null until CheckIfConfigFilesExist has run once.
        /// </summary>
        public IList<string> MissingConfigFileList { get; private set; }
        /// <summary>
        /// Localization keys naming each tool, reported in MissingConfigFileList when that tool's
        /// file is missing.
        /// </summary>
        public virtual string ToolText1 => "OsmanthusText.PhotometricAccuracy";
        public virtual string ToolText2 => "OsmanthusText.WavelengthAccuracy";
        public virtual string ToolText3 => "osmanthustext.straylight";
        public string FileSignature1 => "*.xml";
        public string FileSignature2 => "*.xml";
        public string FileSignature3 => "*.xml";

        /// <summary>
        /// Filter types for the three tool files, overridable by derived tests.
        /// </summary>
        public virtual PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_PhotometricAccuracy;
        public virtual PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.EFilterType ReferenceMaterialType2 => EFilterType.eFilterType_WavelengthAccuracy;
        public virtual PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.EFilterType ReferenceMaterialType3 => EFilterType.eFilterType_StrayLight;

        #region IModel implementation

        public ServiceInterface.IInstrumentInfo InstrumentInfo
        {
            get { return _instrumentInfo; }
            set
            {
                // Notifies on every set, without comparing to the old value.
                _instrumentInfo = value;
                RaisePropertyChanged(nameof(InstrumentInfo));
            }
        }

        public AquariusMethods SelectedAquariusMethod
        {
            get { return _selectedAquariusMethod; }
            set
            {
                // Notifies on every set, even when the value does not change.
                _selectedAquariusMethod = value;
                RaisePropertyChanged(nameof(SelectedAquariusMethod));
            }
        }

        public AquariusExecutorState AquariusExecutorState
        {
            get { return _aquariusExecutorState; }
            set
            {
                // Every write notifies, even without a change. Writes can come from Proceed, from
                // the poller's pool thread and from method event threads.
                _aquariusExecutorState = value;
                RaisePropertyChanged(nameof(AquariusExecutorState));
            }
        }

        #endregion IModel implementation
    }
}
