/*
 * Runs one device test as a resumable activity: up to three reference XML files are pushed to the
 * device, a named method is started, and a polling task pulls the result files back once the
 * method reports it is done. Control flows through the OsmanthusExecutorState property, which
 * Proceed, the method's state event and the background loop all read and write. The caller invokes
 * Proceed again in each waiting state to move on. AmountOfToolFiles decides how many of the three
 * file slots are required, pushed, copied and reported. Results go into a FormattedResult for the
 * record service and, when a report handler is set, into a customer report section.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using ServiceInterface;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using PRIRONOR.Calralio.Record;
using Title = PRIRONOR.Calralio.Record.Title;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Task = System.Threading.Tasks.Task;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor
{
    /// <summary>
    /// Derived classes supply the activity name text id, the test type and AddResultsToRecord; they
    /// may also override the tool labels, reference material types and the cancel and service-event
    /// hooks.
    /// </summary>
    public abstract class ExecutorBaseActivity : BaseActivity, IReportActivity
    {
        #region Fields

        // Native tool XML file name 1
        private string _fileName; 
        // Full path to Native tool XML file name 1
        private string _fullFileName;
        // Native tool XML file name 2
        private string _fileName2;
        // Full path to Native tool XML file name 2
        private string _fullFileName2;
        // Native tool XML file name 3
        private string _fileName3;
        // Full path to Native tool XML file name 3
        private string _fullFileName3;

        /// <summary>
        /// Replaced with a fresh instance in Proceed just before each method run, filled by
        /// AddResultsToRecord when the result file is read, and passed to the record service by
        /// CreateRecord.
        /// </summary>
        private FormattedResult _formattedResult = new FormattedResult();
        /// <summary>
        /// Handle to the running device method; the background loop does nothing while it is null,
        /// and deactivate and cancel detach the state handler and clear it.
        /// </summary>
        private IMethod _method;
        /// <summary>
        /// Number of reference file slots in use, counted from slot 1; 0 disables pushing and the
        /// empty-name checks, and any value above 3 behaves like 3.
        /// </summary>
        public int AmountOfToolFiles = 1;
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Ends the polling loop after its current pass; the loop sets it itself when it starts
        /// reading results, and only RestartBackgroundWorker clears it again.
        /// </summary>
        private bool _stopWorker;
        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        private bool _connectRecordCreated;        
        private IInstrumentInfo _instrumentInfo;
        private IRecordService _recordService;
        /// <summary>
        /// Mirrors whether a customer report handler was supplied through
        /// SetCustomerReportFileHandler.
        /// </summary>
        private bool _needsCustomerReportEntry;
        /// <summary>
        /// Holds the text of the last failure, exposed through ErrorMessageFromDevice for display
        /// in an error state.
        /// </summary>
        private string _errorMessageFromDevice;
        /// <summary>
        /// Starts as every OsmanthusMethods value in declaration order.
        /// </summary>
        private IList<OsmanthusMethods>
            _osmanthusMethodCollection =
                Enum.GetValues(typeof(OsmanthusMethods)).Cast<OsmanthusMethods>()
                    .ToList();
        private OsmanthusMethods _selectedOsmanthusMethod;
        private OsmanthusExecutorState _osmanthusExecutorState = OsmanthusExecutorState.InitializeState;

        // Indicates that data were modified and unsaved
        private bool _areDataModified;
        #endregion

        #region Properties

        public abstract string ActivityNameTextId { get; }
        protected string MethodName { get; set; } = "";
        protected string MethodComment { get; set; } = "";
        protected abstract OsmanthusTest TestType { get; }

        /// <summary>
        /// Translated on every read, so a language switch shows up on the next access; sealed, so
        /// derived classes change the name only through ActivityNameTextId.
        /// </summary>
        public sealed override string Name { get { return LocalizationManager.Translate(ActivityNameTextId); } }
        public IList<OsmanthusMethods> OsmanthusMethodsList
        {
            get { return _osmanthusMethodCollection; }
            protected set
            {
                // For ordinary list types Equals is reference equality, so assigning the same list
                // instance again raises no notification even if its contents changed.
                if (!Equals(value, _osmanthusMethodCollection))
                {
                    _osmanthusMethodCollection = value;
                    RaisePropertyChanged(nameof(OsmanthusMethodsList));
                }
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                // A null value leaves the unsaved flag untouched, while an empty string still sets
                // it.
                if(value != null) AreDataModified = true;
                RaisePropertyChanged(nameof(FileName));
                // The value is stored and announced before this check, so an empty name for a
                // required slot stays in the field when the exception is thrown; slot 1 is
                // required whenever AmountOfToolFiles is at least 1.
                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 0)
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
        }

        public string FullFileName
        {
            get { return _fullFileName; }
            set
            {
                _fullFileName = value;
                if (value != null) AreDataModified = true;
                RaisePropertyChanged(nameof(FullFileName));
                // Same rule as FileName: with AmountOfToolFiles at 1 or more, null or empty is
                // stored and then rejected.
                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 0)
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
        }

        public string FileName2
        {
            get { return _fileName2; }
            set
            {
                _fileName2 = value;
                if (value != null) AreDataModified = true;
                RaisePropertyChanged(nameof(FileName2));
                // Slot 2 is required only above 1 tool file; for example, with AmountOfToolFiles =
                // 1, FileName2 = "" is accepted without an exception.
                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 1)
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
        }

        public string FullFileName2
        {
            get { return _fullFileName2; }
            set
            {
                _fullFileName2 = value;
                if (value != null) AreDataModified = true;
                RaisePropertyChanged(nameof(FullFileName2));
                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 1)
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
        }

        public string FileName3
        {
            get { return _fileName3; }
            set
            {
                _fileName3 = value;
                if (value != null) AreDataModified = true;
                RaisePropertyChanged(nameof(FileName3));
                // Slot 3 is required only when AmountOfToolFiles is 3 or more.
                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 2)
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
        }

        public string FullFileName3
        {
            get { return _fullFileName3; }
            set
            {
                _fullFileName3 = value;
                if (value != null) AreDataModified = true;
                RaisePropertyChanged(nameof(FullFileName3));
                if (string.IsNullOrEmpty(value) && AmountOfToolFiles > 2)
                    throw new ArgumentException(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
        }

        public virtual bool RunWithoutRefFile { get; set; }
        /// <summary>
        /// Computed on each read; CheckCoreState raises its change notification so bindings pick up
        /// a new connection state.
        /// </summary>
        public bool IsConnected => _core.CoreState == CoreState.Connected;
        protected DataClassFormat ActualDataClassFormat { get; set; }
        protected ICustomerReportFileHandler CustomerReportFileHandler { get; private set; }
        public string ErrorMessageFromDevice => _errorMessageFromDevice;
        public virtual string ToolText1 => OsmanthusText.PhotometricAccuracy;
        public virtual string ToolText2 => OsmanthusText.WavelengthAccuracy;
        public virtual string ToolText3 => OsmanthusText.StrayLight;
        /// <summary>
        /// Wraps the signature looked up for the slot's reference material type in wildcards; for a
        /// signature S the pattern is "*S*.xml".
        /// </summary>
        public string FileSignature1 => $"*{OsmanthusConstants.ReferenceMaterialFileNameSignature[ReferenceMaterialType1]}*.xml";
        public string FileSignature2 => $"*{OsmanthusConstants.ReferenceMaterialFileNameSignature[ReferenceMaterialType2]}*.xml";
        public string FileSignature3 => $"*{OsmanthusConstants.ReferenceMaterialFileNameSignature[ReferenceMaterialType3]}*.xml";

        /// <summary>
        /// Virtual, so a derived test can map each slot to a different filter type; this changes
        /// the file signatures and hence which files match.
        /// </summary>
        public virtual CommonBaseClasses.PdkDb.Data.EFilterType ReferenceMaterialType1 => CommonBaseClasses.PdkDb.Data.EFilterType.eFilterType_WavelengthAccuracy;
        public virtual CommonBaseClasses.PdkDb.Data.EFilterType ReferenceMaterialType2 => CommonBaseClasses.PdkDb.Data.EFilterType.eFilterType_PhotometricAccuracy;
        public virtual CommonBaseClasses.PdkDb.Data.EFilterType ReferenceMaterialType3 => CommonBaseClasses.PdkDb.Data.EFilterType.eFilterType_PhotometricAccuracy2A;

        /// <summary>
        /// Filled by CheckIfConfigFilesExist with the tool labels whose config file was not found;
        /// null until that check has run.
        /// </summary>
        public IList<string> MissingConfigFileList { get; private set; }

        public IInstrumentInfo InstrumentInfo
        {
            get { return _instrumentInfo; }
            set
            {
                _instrumentInfo = value;
                RaisePropertyChanged(nameof(InstrumentInfo));
            }
        }

        public OsmanthusMethods SelectedOsmanthusMethod
        {
            get { return _selectedOsmanthusMethod; }
            set
            {
                _selectedOsmanthusMethod = value;
                RaisePropertyChanged(nameof(SelectedOsmanthusMethod));
            }
        }

        public OsmanthusExecutorState OsmanthusExecutorState
        {
            get { return _osmanthusExecutorState; }
            set
            {
                _osmanthusExecutorState = value;
                RaisePropertyChanged(nameof(OsmanthusExecutorState));
            }
        }
        #endregion

        #region IModel implementation -- IPersistable-related members
        /// <summary>
        /// Indicates that data were modified and unsaved
        /// </summary>
        public bool AreDataModified { get { return _areDataModified; } set { _areDataModified = value; } }

        public override bool HasUnsavedData
        {
            get
            {
                // The activity counts as unsaved while a file name was set, or while the state is
                // anywhere other than the four idle states; for example, RunningState or
                // MethodFinishedState reports unsaved data even when no file name changed.
                return (AreDataModified) ||
                    ((OsmanthusExecutorState != OsmanthusExecutorState.InitializeState) &&
                        (OsmanthusExecutorState != OsmanthusExecutorState.ReadyToStartState) &&
                            (OsmanthusExecutorState != OsmanthusExecutorState.SelectConfigFileState) &&
                                (OsmanthusExecutorState != OsmanthusExecutorState.MethodCancelledState));
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Registers ClosingHandler on the core context, so this activity's handler replaces any
        /// handler that was set before.
        /// </summary>
        public ExecutorBaseActivity(
            ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
        {
            _core = core;
            _core.Context.ClosingHandler = ClosingHandler;
            _deviceCommunication = deviceCommunication;
            _recordService = recordService;
        }

        /// <summary>
        /// Raised by the device method; it maps method states onto executor states, and the
        /// background loop then picks up ReadingResultState.
        /// </summary>
        private void _method_StateChanged(object sender, MethodStateEventArgs e)
        {
            try
            {
                switch (e.State)
                {
                    case MethodState.Running:
                        OsmanthusExecutorState = OsmanthusExecutorState.RunningState;
                        break;

                    case MethodState.Done:
                        // Done advances only from RunningState, so a late Done after an error or
                        // cancel cannot start a second result read; other method states are
                        // ignored.
                        if(OsmanthusExecutorState == OsmanthusExecutorState.RunningState)
                            OsmanthusExecutorState = OsmanthusExecutorState.ReadingResultState;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, so a failing state change does not
                // propagate into the method object that raised the event.
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// The loop stops itself after reading results, so a new run needs this to clear the stop
        /// flag and start a fresh 50 ms polling task on the activity's token.
        /// </summary>
        protected void RestartBackgroundWorker()
        {
            _stopWorker = false;
            BackgroundWorker(50, CancellationTokenSource.Token);
        }

        /// <summary>
        /// Polls on a thread-pool task every milliseconds until cancelled or stopped; it acts only
        /// when a method exists and the state is ReadingResultState, then pulls, evaluates and
        /// reports the results in one pass.
        /// </summary>
        private void BackgroundWorker(int milliseconds, CancellationToken cancellationToken)
        {
            Task.Run(async () =>
            {
                while (!cancellationToken.IsCancellationRequested && !_stopWorker)
                {
                    IMethodResult[] methodResults = null;
                    try
                    {
                        if (_method != null)
                        {
                            // If we are done with the measurement, pull the files from the device
                            if (OsmanthusExecutorState == OsmanthusExecutorState.ReadingResultState)
                            {
                                // Set first, so whatever happens below, the loop ends after this
                                // pass instead of reading the same results twice.
                                _stopWorker = true;
                                // Waits two seconds before asking the method for its error; a
                                // cancellation during this wait throws into the catch below, which
                                // sets ErrorState.
                                await Task.Delay(2000, cancellationToken);
                                // A method error cancels and cleans up the device and ends in
                                // MethodCancelledState, not ErrorState, so Proceed finishes
                                // without writing a record.
                                if (_method != null && _method.GetError() != MethodError.NoError)
                                {
                                    await _deviceCommunication.CancelAsync(cancellationToken);
                                    await _deviceCommunication.CleanUpAsync(cancellationToken);
                                    OsmanthusExecutorState = OsmanthusExecutorState.MethodCancelledState;
                                    Result = ExecutorResult.Error;
                                    break;
                                }

                                // Null-conditional because deactivate or cancel can clear _method
                                // on another thread during the delay above; a null here takes the
                                // no-results branch.
                                var results = _method?.GetResults().ToArray();
                                methodResults = results;

                                // Starts as the certificate temp folder; a CSV result below
                                // redirects it, and the result file is later looked up under this
                                // final value.
                                string path = CommonBaseClasses.CommonBaseConstants.CertificateTempPath;
                                if (!Directory.Exists(path))
                                    Directory.CreateDirectory(path);

                                if (results != null)
                                {
                                    for (int x = 0; x < methodResults.Length; x++)
                                    {
                                        Logger.Debug(methodResults[x].FileName);
                                    }

                                    // Ends up as the name of the last XML or CSV entry pulled;
                                    // chart entries do not change it, so a run with only chart
                                    // files leaves it empty.
                                    var fileNameWithResult = string.Empty;
                                    var chartList = new List<string>();
                                    for (var i = 0; i < methodResults.Length; i++)
                                    {
                                        // Logs the total count once per file, so it appears
                                        // several times for a run with several files.
                                        Logger.Debug($"Total files: {methodResults.Length}");

                                        string filename;
                                        string directory;
                                        var fileName = methodResults[i].FileName;
                                        // The file kind is chosen by substring: any XML result is
                                        // saved locally as "<TestType>.xml" (e.g. a device file
                                        // "res_01.xml" from a test whose TestType is HistoryExport
                                        // becomes "HistoryExport.xml"); CSV files keep their name.
                                        if (fileName.Contains(".xml"))
                                        {
                                            filename = $"{TestType.ToString()}.xml";
                                            fileNameWithResult = filename;
                                            directory = path;
                                        }
                                        else if (fileName.Contains(".csv"))
                                        {
                                            filename = fileName;
                                            fileNameWithResult = fileName;
                                            // CSV files go to the diagnose folder, or to the
                                            // history export folder for the HistoryExport test.
                                            directory = OsmanthusConstants.DiagnoseResultPath;
                                            if (TestType == OsmanthusTest.HistoryExport)
                                                directory = OsmanthusConstants.HistoryExportResultPath;
                                            // Redirecting path here also changes the target folder
                                            // of any XML entry that comes after a CSV entry in the
                                            // same result list.
                                            path = directory;
                                        }
                                        else
                                        {
                                            // Any other file is treated as a chart, pulled into
                                            // the test's chart folder and listed for the customer
                                            // report.
                                            filename = results[i].FileName;
                                            directory = OsmanthusConstants.GetCertificateTempChartPath(TestType);
                                            chartList.Add(filename);
                                        }

                                        Logger.Debug($"Filename from device: {methodResults[i].FileName}");
                                        Logger.Debug($"Start pull {methodResults[i].FileName}");
                                        if (!Directory.Exists(directory))
                                            Directory.CreateDirectory(directory);
                                        var filePath = Path.Combine(directory, filename);
                                        // Pulls each file from the device's results area to the
                                        // local path, creating the target folder first; a failed
                                        // pull throws into the outer catch.
                                        await _deviceCommunication.PullFile(cancellationToken, DeviceFileSystem.Results, results[i].FileName, filePath);

                                        Logger.Debug($"Finish pull {methodResults[i].FileName}");
                                    }

                                    try
                                    {
                                        // With no XML or CSV entry there is nothing to evaluate,
                                        // Result keeps its earlier value, and the check below
                                        // decides.
                                        if (fileNameWithResult != string.Empty)
                                        {
                                            var resultFileName = Path.Combine(path, fileNameWithResult);
                                            // Result is taken from the pulled file and
                                            // AddResultsToRecord fills the record; a failure in
                                            // either ends the loop in ReadingResultError.
                                            Result = OsmanthusTableHelper.GetExecutorResultFromResultFile(TestType, resultFileName);
                                            AddResultsToRecord(_formattedResult, resultFileName);
                                        }
                                    }
                                    catch
                                    {
                                        Logger.Debug("Contents of results");
                                        for (var i = 0; i < methodResults.Length; i++)
                                        {
                                            Logger.Debug(methodResults[i].FileName);
                                        }
                                        Logger.Debug("---End---");
                                        _errorMessageFromDevice = OsmanthusText.ErrorReadingResultFile;
                                        OsmanthusExecutorState = OsmanthusExecutorState.ReadingResultError;
                                        Result = ExecutorResult.Error;
                                        break;
                                    }

                                    // ExecutorResult.None means the result file did not yield a
                                    // verdict, including when no XML or CSV entry was present, so
                                    // this is treated as an error.
                                    if (Result == ExecutorResult.None)
                                    {
                                        _errorMessageFromDevice = OsmanthusText.ErrorReadingResultFile;
                                        OsmanthusExecutorState = OsmanthusExecutorState.ErrorState;
                                        Result = ExecutorResult.Error;
                                        break;
                                    }

                                    // The report entry is written only after a valid verdict,
                                    // using the local result file name and the chart names
                                    // gathered above.
                                    if (_needsCustomerReportEntry)
                                    {
                                        var resultFile = fileNameWithResult;
                                        CreateCustomerReportEntry(resultFile, chartList);
                                    }
                                }
                                else
                                {
                                    // Reached when the method returned no result array, or when
                                    // _method was cleared during the wait.
                                    _errorMessageFromDevice = OsmanthusText.NoResultFilesFound;
                                    OsmanthusExecutorState = OsmanthusExecutorState.ErrorState;
                                    Result = ExecutorResult.Error;
                                    break;
                                }

                                // The success path ends here; Proceed then turns
                                // MethodFinishedState into FinishedState and writes the record.
                                OsmanthusExecutorState = OsmanthusExecutorState.MethodFinishedState;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches pull, device and cancellation failures; it logs the pulled file
                        // names if any and puts the activity into ErrorState with the exception
                        // text.
                        Logger.Debug($"last state = {OsmanthusExecutorState}");
                        Logger.Error(ex);
                        if (methodResults != null)
                        {
                            Logger.Debug("Contents of results");
                            for (int x = 0; x < methodResults.Length; x++)
                            {
                                Logger.Debug(methodResults[x].FileName);
                            }
                            Logger.Debug("---End---");
                        }
                        else
                        {
                            Logger.Debug("methodResults = null");
                        }
                        _errorMessageFromDevice = $"{OsmanthusText.MessageFromTheDevice}: {ex.Message}.";
                        OsmanthusExecutorState = OsmanthusExecutorState.ErrorState;
                        Result = ExecutorResult.Error;
                        // Disconnects with CancellationToken.None so the disconnect still runs
                        // when the loop's token has already been cancelled.
                        await _deviceCommunication.DisconnectAsync(CancellationToken.None);
                    }

                    // A cancellation during this wait is outside the try, so it ends the task
                    // instead of setting an error state.
                    await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), cancellationToken);
                    methodResults = null;
                } // end of while
            }, cancellationToken);
        }

        /// <summary>
        /// Resets the state before checking the connection; any failure while checking becomes
        /// StartMethodErrorState with its message stored.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                OsmanthusExecutorState = OsmanthusExecutorState.InitializeState;
                await CheckCoreState();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                _errorMessageFromDevice = $"{ex.Message}.";
                OsmanthusExecutorState = OsmanthusExecutorState.StartMethodErrorState;
            }
        }

        /// <summary>
        /// Clears the method choice, starts the polling loop on the activation token, and only
        /// after the base activation leaves the activity waiting for config files.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            SelectedOsmanthusMethod = OsmanthusMethods.SpHSDNone;
            BackgroundWorker(50, cancellationToken);
            await base.OnActivatedAsync(cancellationToken);
            OsmanthusExecutorState = OsmanthusExecutorState.SelectConfigFileState;
        }

        /// <summary>
        /// Refuses to initialize without a connected core, then asks the device layer for a
        /// connection check before the base initialization.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            _deviceCommunication.PerformConnectionCheck(cancellationToken);

            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Reads the core state and completes at once; this is the handler the constructor
        /// registers as the context's closing handler.
        /// </summary>
        private async Task ClosingHandler(CancellationToken cancellationToken)
        {
            var connection = _core.CoreState;

            await Task.FromResult(0);
        }

        /// <summary>
        /// async void because it has an event-handler signature; exceptions are caught here since
        /// they could not reach a caller.
        /// </summary>
        protected async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await CheckCoreState();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Refreshes content only while connected and logs refresh errors; the IsConnected
        /// notification is raised either way so the UI follows the connection.
        /// </summary>
        protected async Task CheckCoreState()
        {
            if (_core.CoreState == CoreState.Connected)
            {
                try
                {
                    await UpdateContent(CancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    Logger.Error(@"Updating content threw an exception", ex);
                }
            }
            RaisePropertyChanged(nameof(IsConnected));
        }

        /// <summary>
        /// Removes the core event handler, stops the loop and detaches the method handler, so a
        /// method that finishes after deactivation no longer changes this activity.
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
        /// Cancelling writes a report section carrying the current Result, tells the device to
        /// cancel and clean up, and leaves Result as Error.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            if (_needsCustomerReportEntry)
            {
                // The section is built before Result is set to Error below, so it records the
                // result as it stood when cancel was requested.
                var resultSection = CreateReportSection();
                CustomerReportFileHandler.AddDataToFile(resultSection);

                if (_method != null)
                {
                    _stopWorker = true;
                    _method.DeregisterEventHandler(_method_StateChanged);
                    _method = null;
                }
            }

            try
            {
                // Null-conditional because the report branch may already have detached and cleared
                // the method.
                _method?.DeregisterEventHandler(_method_StateChanged);
                await _deviceCommunication.CancelAsync(CancellationTokenSource.Token);
                await _deviceCommunication.CleanUpAsync(CancellationTokenSource.Token);
            }
            catch (Exception)
            {
                // Device cancel or cleanup failures go to this overridable hook instead of
                // propagating, so the base cancel below still runs.
                await OnCancelAsyncException();
            }
            Result = ExecutorResult.Error;
            await base.OnCancelAsync();
        }


        /// <summary>
        /// Hook for derived classes to react when the device refuses cancel or cleanup; the default
        /// does nothing.
        /// </summary>
        protected virtual Task OnCancelAsyncException()
        {
            return Task.FromResult(0);
        }


        #endregion

        #region Helper Methods
        /// <summary>
        /// Completes at once and marks the connection as handled the first time it is reached.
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
        /// Advances the activity by one user step from the current state; calls in states not
        /// listed here do nothing.
        /// </summary>
        public virtual async Task Proceed()
        {
            switch (OsmanthusExecutorState)
            {
                case OsmanthusExecutorState.SelectConfigFileState:
                    // Without a connected core the run stops in ErrorState before the device is
                    // touched.
                    if (_core.CoreState != CoreState.Connected)
                    {
                        _errorMessageFromDevice = OsmanthusText.ConnectionFailed;
                        OsmanthusExecutorState = OsmanthusExecutorState.ErrorState;
                        break;
                    }
                    // The device is cancelled and cleaned up first so that a previous method
                    // cannot interfere with the files pushed next.
                    OsmanthusExecutorState = OsmanthusExecutorState.PreparingDeviceBeforeExecuting;
                    try
                    {
                        // Disconnect
                        await _deviceCommunication.CancelAsync(CancellationTokenSource.Token);
                        await _deviceCommunication.CleanUpAsync(CancellationTokenSource.Token);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        _errorMessageFromDevice = $"{OsmanthusText.MessageFromTheDevice}: {ex.Message}.";
                        OsmanthusExecutorState = OsmanthusExecutorState.ErrorState;
                        break;
                    }

                    // Pushes slot 1, then 2, then 3, up to AmountOfToolFiles, into the device
                    // import area; the first failure stops the step in ErrorState and skips the
                    // remaining pushes and the execution.
                    if (AmountOfToolFiles > 0)
                    {
                        OsmanthusExecutorState = OsmanthusExecutorState.OpenAndSendConfigFileState;
                        try
                        {
                            await _deviceCommunication.PushFile(CancellationTokenSource.Token, DeviceFileSystem.Import, FileName, FullFileName);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                            _errorMessageFromDevice = $"{OsmanthusText.MessageFromTheDevice}: {ex.Message}.";
                            OsmanthusExecutorState = OsmanthusExecutorState.ErrorState;
                            break;
                        }
                    }

                    if (AmountOfToolFiles > 1)
                    {
                        OsmanthusExecutorState = OsmanthusExecutorState.OpenAndSendConfigFileState;
                        try
                        {
                            await _deviceCommunication.PushFile(CancellationTokenSource.Token, DeviceFileSystem.Import, FileName2, FullFileName2);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                            _errorMessageFromDevice = $"{OsmanthusText.MessageFromTheDevice}: {ex.Message}.";
                            OsmanthusExecutorState = OsmanthusExecutorState.ErrorState;
                            break;
                        }
                    }
                    
                    if (AmountOfToolFiles > 2)
                    {
                        OsmanthusExecutorState = OsmanthusExecutorState.OpenAndSendConfigFileState;
                        try
                        {
                            await _deviceCommunication.PushFile(CancellationTokenSource.Token,
                                DeviceFileSystem.Import, FileName3, FullFileName3);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                            _errorMessageFromDevice = $"{OsmanthusText.MessageFromTheDevice}: {ex.Message}.";
                            OsmanthusExecutorState = OsmanthusExecutorState.ErrorState;
                            break;
                        }
                    }
                    
                    // Clears the previous method and result container and opens a record named
                    // after the concrete class before the device method starts, so results read
                    // later belong to this run.
                    try
                    {
                        _method = null;
                        _formattedResult = new FormattedResult();
                        _recordService.StartRecord(GetType().FullName);
                        _method = await _deviceCommunication.ExecuteMethodAsync(
                            CancellationTokenSource.Token, MethodName, MethodComment);
                        // RunningState is set before the handler is attached; the Done event moves
                        // it to ReadingResultState, which the polling loop waits for.
                        OsmanthusExecutorState = OsmanthusExecutorState.RunningState;
                        _method.RegisterEventHandler(_method_StateChanged);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        _errorMessageFromDevice = $"{OsmanthusText.MessageFromTheDevice}: {ex.Message}.";
                        // One exact device message selects ExecuteMethodErrorState; every other
                        // failure gives ErrorState, and both only complete when Proceed is called
                        // again.
                        OsmanthusExecutorState = ex.Message == "The operation failed on the device" ? OsmanthusExecutorState.ExecuteMethodErrorState : OsmanthusExecutorState.ErrorState;
                        break;
                    }
                    break;

                // After a successful read the device is cleaned up, with errors only logged, then
                // the service event, record and completion follow in that order.
                case OsmanthusExecutorState.MethodFinishedState:
                    OsmanthusExecutorState = OsmanthusExecutorState.FinishedState;
                    try
                    {
                        await _deviceCommunication.CancelAsync(CancellationTokenSource.Token);
                        await _deviceCommunication.CleanUpAsync(CancellationTokenSource.Token);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                    }

                    await CreateServiceEvent();
                    CreateRecord();
                    RaiseCompleted();
                    break;

                // A cancelled method completes without a service event or record.
                case OsmanthusExecutorState.MethodCancelledState:
                    OsmanthusExecutorState = OsmanthusExecutorState.FinishedState;
                    RaiseCompleted();
                    break;

                // Each error state completes the activity on the next Proceed without writing a
                // record.
                case OsmanthusExecutorState.ErrorState:
                case OsmanthusExecutorState.ReadingResultError:
                case OsmanthusExecutorState.StartMethodErrorState:
                case OsmanthusExecutorState.ExecuteMethodErrorState:
                    OsmanthusExecutorState = OsmanthusExecutorState.FinishedState;
                    RaiseCompleted();
                    break;
            }
        }

        /// <summary>
        /// Builds one report section for the run: it adds the names of the reference files in use,
        /// copies those files into the certificate folder (overwriting copies of the same name),
        /// then adds the result file and chart names before handing the section to the report
        /// handler.
        /// </summary>
        protected virtual void CreateCustomerReportEntry(string resultFileName, List<string> chartList = null)
        {
            var section = CreateReportSection();
            if(!Directory.Exists(CommonBaseClasses.CommonBaseConstants.CertificateTempPath))
                Directory.CreateDirectory(CommonBaseClasses.CommonBaseConstants.CertificateTempPath);

            // Slots beyond AmountOfToolFiles or with an empty name add no entry and copy nothing.
            if (AmountOfToolFiles > 0 && !string.IsNullOrEmpty(FileName))
            {
                ICustomerReportItem configFileName = new Text("ConfigFileName1", "", FileName);
                section.addChild(ref configFileName);
                File.Copy(FullFileName, Path.Combine(CommonBaseClasses.CommonBaseConstants.CertificateTempPath, FileName), true);
            }

            if (AmountOfToolFiles > 1 && !string.IsNullOrEmpty(FileName2))
            {
                ICustomerReportItem configFileName = new Text("ConfigFileName2", "", FileName2);
                section.addChild(ref configFileName);
                File.Copy(FullFileName2, Path.Combine(CommonBaseClasses.CommonBaseConstants.CertificateTempPath, FileName2), true);
            }

            if (AmountOfToolFiles > 2 && !string.IsNullOrEmpty(FileName3))
            {
                ICustomerReportItem configFileName = new Text("ConfigFileName3", "", FileName3);
                section.addChild(ref configFileName);
                File.Copy(FullFileName3, Path.Combine(CommonBaseClasses.CommonBaseConstants.CertificateTempPath, FileName3), true);
            }
            
            // Added even when resultFileName is empty, so every section carries a result file
            // entry.
            ICustomerReportItem configResultFileName = new Text("ResultFileName", "", resultFileName);
            section.addChild(ref configResultFileName);

            if (chartList != null)
            {
                // Chart entries are numbered from 0 in pull order; for example, two charts give
                // ResultChartFileName0 and ResultChartFileName1.
                for (var x = 0; x < chartList.Count; x++)
                {
                    ICustomerReportItem configChartFileName = new Text($"ResultChartFileName{x}", "", chartList[x]);
                    section.addChild(ref configChartFileName);
                }
            }

            CustomerReportFileHandler.AddDataToFile(section);
        }

        /// <summary>
        /// Names the section after the test type and stores the current Result text, so it must be
        /// called after Result is set for the entry to carry the final verdict.
        /// </summary>
        protected CustomerReportFunctions.CustomerReportItems.Section CreateReportSection()
        {
            return new CustomerReportFunctions.CustomerReportItems.Section(TestType.ToString(), "", Result.ToString());
        }

        /// <summary>
        /// Closes the record opened in Proceed; when AddResultsToRecord added nothing, a title and
        /// the plain Result value are written so the record is never empty.
        /// </summary>
        private void CreateRecord()
        {
            if (!_formattedResult.Items.Any())
            {
                _formattedResult.AppendTitle(new Title() { Key = "Activities:Results" });
                _formattedResult.AppendParameter(new TranslatableParameter() { Key = "Osmanthus:Result", Value = Result.ToString() });
            }
            _recordService.AppendPart(_formattedResult);
            _recordService.FinishRecord(ActivityNameTextId);
        }

        /// <summary>
        /// Called by the polling loop with the local path of the pulled result file; derived
        /// classes parse it into record items, and an exception here ends the run in
        /// ReadingResultError.
        /// </summary>
        protected abstract void AddResultsToRecord(FormattedResult formattedResult, string fullPath);

        /// <summary>
        /// Hook run before CreateRecord on a successful finish; the default completes at once.
        /// </summary>
        protected virtual Task CreateServiceEvent()
        {
            return Task.FromResult(0);
        }
        
        private T ReadXml<T>(string fileName)
        {
            // Reads the named file from the certificate temp folder with DTD processing prohibited
            // and no resolver, so the XML is deserialized without fetching external content; a
            // missing file or a mismatched schema throws.
            using (var fileStream = new StreamReader(Path.Combine(CommonBaseClasses.CommonBaseConstants.CertificateTempPath, fileName)))
            using (var xmlReader = XmlReader.Create(fileStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                var serializer = new XmlSerializer(typeof(T));
                return (T) serializer.Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// Wraps the deserialized object in a GenericResultClass for derived classes that read
        /// result XML from the certificate folder.
        /// </summary>
        protected GenericResultClass<T> GetDataFromXmlFile<T>(string fileName)
        {
            return new GenericResultClass<T>(ReadXml<T>(fileName));
        }

        /// <summary>
        /// A null handler turns off all report writing, both after a successful read and on cancel.
        /// </summary>
        public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            _needsCustomerReportEntry = customerReportFileHandler != null;
            CustomerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Checks, for each tool slot in use, whether the config folder holds a file matching that
        /// slot's signature, and records the labels of the missing ones.
        /// </summary>
        private bool CheckIfConfigFilesExist()
        {
            var result = true;
            var configFileDictionaryList = new List<KeyValuePair<string, string>>();
            var missingConfigFileList = new List<string>();
            if (AmountOfToolFiles >= 1)
                configFileDictionaryList.Add(new KeyValuePair<string, string>(ToolText1, FileSignature1));
            if (AmountOfToolFiles >= 2)
                configFileDictionaryList.Add(new KeyValuePair<string, string>(ToolText2, FileSignature2));
            if (AmountOfToolFiles >= 3)
                configFileDictionaryList.Add(new KeyValuePair<string, string>(ToolText3, FileSignature3));

            // The folder is created when absent, so a fresh install reports every tool file as
            // missing instead of throwing.
            if (!Directory.Exists(CommonBaseClasses.CommonBaseConstants.ConfigDataPath))
                Directory.CreateDirectory(CommonBaseClasses.CommonBaseConstants.ConfigDataPath);

            foreach (var configFile in configFileDictionaryList)
            {
                // Any match counts; for example, with AmountOfToolFiles = 2 and only the first
                // signature found, the result is false and the list holds ToolText2.
                var fileExists =
                    Directory.GetFiles(CommonBaseClasses.CommonBaseConstants.ConfigDataPath,
                        $"*{configFile.Value}*.*").Length > 0;
                result &= fileExists;
                if (!fileExists) missingConfigFileList.Add(configFile.Key);
            }
            // The list is replaced on every call, so it reflects only the latest check.
            MissingConfigFileList = missingConfigFileList;

            return result;
        }
        #endregion
    }

}
