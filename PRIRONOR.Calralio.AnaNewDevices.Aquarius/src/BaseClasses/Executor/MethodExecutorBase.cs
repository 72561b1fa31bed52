/*
 * Runs one test method on a connected instrument and turns its output into a finished record.
 * ExecuteMethod checks the connection, cancels any method still held, pushes the config files,
 * starts a record and launches a polling loop before it asks the device to run the method. The
 * method's state event, or a direct state check, moves the executor to ReadingResultState. The
 * loop notices this, pulls the result files into a temp folder, reads the verdict from the XML
 * file, finishes the record and sets the final state. The caller, the event handler and the loop
 * share _method and _stopWorker, so the loop checks _method for null on every access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using ServiceInterface;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using Device = PRIRONOR.Calralio.DSM.Arm.V1.Device;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    /// <summary>
    /// Subclasses can override two things: how a result file is formatted for the record, and what
    /// happens on the device when a run reports an abort.
    /// </summary>
    public abstract class MethodExecutorBase : ObservableObject, IMethodExecutorBase
    {
        #region fields
        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        private readonly IRecordService _recordService;
        private readonly IArmService _armService;
        /// <summary>
        /// Handle of the method running now, or null when none runs. ExecuteMethod sets it.
        /// CancelMethod and CleanupMethod clear it. The background loop reads it from another
        /// thread.
        /// </summary>
        private ServiceInterface.IMethod _method;
        private MethodExecutorState _methodExecutorState = MethodExecutorState.InitializeState;
        /// <summary>
        /// Ends the polling loop at its next while check. Only StartBackgroundWorker sets it to
        /// false. Cancel, cleanup and the loop's own result branch set it to true.
        /// </summary>
        private bool _stopWorker;
        /// <summary>
        /// Text for callers after a failure: either an exception message or a localized message set
        /// by the loop.
        /// </summary>
        private string _errorMessageFromDevice;
        private ExecutorResult _result;
        #endregion

        #region properties
        public AquariusTest TestType { get; private set; }
        public IModuleData ModuleData { get; private set; }
        public string ResultFilename { get; protected set; }
        public string ErrorMessageFromDevice => _errorMessageFromDevice;
        /// <summary>
        /// Every assignment logs the old and new state and raises a change notification, even when
        /// the value is the same. Result, by contrast, notifies only on a real change.
        /// </summary>
        public MethodExecutorState MethodExecutorState
        {
            get
            {
                return _methodExecutorState;
            }
            set
            {
                Logger.Debug($"MethodExecutorState changed from {this.MethodExecutorState} to {value}.");
                _methodExecutorState = value;
                this.RaisePropertyChanged(nameof(MethodExecutorState));
            }
        }
        public ExecutorResult Result
        {
            get => _result;
            protected set
            {
                if (value != _result)
                {
                    _result = value;
                    this.RaisePropertyChanged(nameof(Result));
                }
            }
        }
        #endregion

        #region constructors

        /// <summary>
        /// Constructor class MethodExecutorBase
        /// </summary>
        /// <param name="core"></param>
        /// <param name="deviceCommunication"></param>
        /// <param name="recordService"></param>
        /// <param name="armService"></param>
        public MethodExecutorBase(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
        {
            _core = core;
            _deviceCommunication = deviceCommunication;
            _recordService = recordService;
            _armService = armService;
            // Each assignment goes through the logging setter. The executor therefore starts out
            // in SelectConfigFileState, waiting for ExecuteMethod.
            this.MethodExecutorState = MethodExecutorState.InitializeState;
            this.MethodExecutorState = MethodExecutorState.SelectConfigFileState;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Execute test
        /// </summary>
        /// <param name="testType"></param>
        /// <param name="configFileFullPathList"></param>
        /// <param name="moduleData"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData, CancellationToken cancellationToken)
        {
            // Reset first so a verdict from an earlier run is never read as this one's. The loop
            // later treats Undefined as "the result file gave no verdict".
            Result = ExecutorResult.Undefined;

            // Throws to the caller instead of setting an error state, and does so before any state
            // change, so observers see nothing when the device is disconnected.
            if (_core.CoreState != CoreState.Connected) { throw new ConnectionRequiredException(); }

            MethodExecutorState = MethodExecutorState.PreparingDeviceBeforeExecuting;

            await _deviceCommunication.PerformConnectionCheck(cancellationToken);

            //Make sure that no methods are running
            this.CancelMethod();

            // An empty list skips the push step and goes straight to running the method.
            if (configFileFullPathList.Count > 0)
            {
                this.MethodExecutorState = MethodExecutorState.OpenAndSendConfigFileState;

                // Send config file to Aquarius instrument
                foreach (var path in configFileFullPathList)
                {
                    // Only the bare file name is sent, so C:\cfg\a.xml arrives as a.xml in the
                    // device's import area. The first failing push stops the rest, stores its
                    // message and sets ErrorState. The method is then never started and Result
                    // stays Undefined.
                    try
                    {
                        string fileName = Path.GetFileName(path);
                        await _deviceCommunication.PushFile(cancellationToken, DeviceFileSystem.Import, fileName, path);
                    }
                    catch (Exception exc)
                    {
                        Logger.Error(exc);
                        _errorMessageFromDevice = exc.Message;
                        MethodExecutorState = MethodExecutorState.ErrorState;
                        return;
                    }
                }   
            }

            try
            {
                // Cleared so the loop started below idles until ExecuteMethodAsync hands back a
                // real handle.
                _method = null;
                TestType = testType;
                ModuleData = moduleData;
                // The record is named after the concrete subclass's full type name, not after this
                // base class.
                _recordService.StartRecord(this.GetType().FullName);
                this.MethodExecutorState = MethodExecutorState.RunningState;
                // The 50 ms polling loop starts before the method is executed, so it is already
                // running when the handle appears.
                StartBackgroundWorker(cancellationToken);
                string methodName = AquariusConstants.MethodName[testType];
                this._method = await _deviceCommunication.ExecuteMethodAsync(cancellationToken, methodName, string.Empty);
                // The handler is attached only after the method has started. A Done that happened
                // before registration raises no event, so the state is also read directly below.
                _method.RegisterEventHandler(Method_StateChanged);

                if (_method.GetState() == MethodState.Done)
                {
                    this.MethodExecutorState = MethodExecutorState.ReadingResultState;
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc.Message);
                _errorMessageFromDevice = exc.Message;

                // Device failures are told apart from other errors by this exact message text. Any
                // other wording lands in ErrorState. In both branches Result is left at Undefined.
                if (exc.Message == "The operation failed on the device")
                {
                    this.MethodExecutorState = MethodExecutorState.ExecuteMethodErrorState;
                }
                else
                {
                    this.MethodExecutorState = MethodExecutorState.ErrorState;
                }
            }
        }
        #endregion

        #region software update
        /// <summary>
        /// update the software
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public async Task InitiatBackup(CancellationToken cancellationToken, string fileName)
        {
            // Prepares the device the same way ExecuteMethod does, then runs the device's software
            // update instead. There are no config files, no method handle and no polling loop. If
            // the await succeeds, the state stays RunningState and Result stays Undefined. Only a
            // failure sets a final state.
            Result = ExecutorResult.Undefined;

            if (_core.CoreState != CoreState.Connected) { throw new ConnectionRequiredException(); }

            MethodExecutorState = MethodExecutorState.PreparingDeviceBeforeExecuting;

            await _deviceCommunication.PerformConnectionCheck(cancellationToken);

            //Make sure that no methods are running
            this.CancelMethod();

            try
            {
                _method = null;
                _recordService.StartRecord(this.GetType().FullName);
                this.MethodExecutorState = MethodExecutorState.RunningState;
                
                // start and wait
                await _deviceCommunication.StartSoftwareUpdate(cancellationToken, fileName);
            }
            catch (Exception exc)
            {
                Logger.Error(exc.Message);
                _errorMessageFromDevice = exc.Message;

                // Same message match as in ExecuteMethod, but both branches here also set Result
                // to Failed.
                if (exc.Message == "The operation failed on the device")
                {
                    this.MethodExecutorState = MethodExecutorState.ExecuteMethodErrorState;
                    Result = ExecutorResult.Failed;
                }
                else
                {
                    this.MethodExecutorState = MethodExecutorState.ErrorState;
                    Result = ExecutorResult.Failed;
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Static, so one logger is shared by every executor instance.
        /// </summary>
        private static readonly ILogger Logger = new PRIRONOR.Calralio.Logging.Logger();

        public void Cancel()
        {
            this.CancelMethod();
        }

        /// <summary>
        /// Stops the loop and detaches the state handler before asking the device to cancel, so no
        /// state event can change the state while cancelling. A cancel exception is only logged.
        /// Cleanup then runs on the handle. With no method held this only logs, which is why both
        /// entry points call it before each run.
        /// </summary>
        private void CancelMethod()
        {
            Logger.Debug("Cancel started.");

            if (this._method != null)
            {
                this._stopWorker = true;

                this._method.DeregisterEventHandler(Method_StateChanged);

                try
                {
                    Logger.Debug("_method.Cancel() started.");
                    _method.Cancel();
                    Logger.Debug("_method.Cancel() finished.");
                }
                catch
                {
                    Logger.Debug("_method.Cancel() error encountered!");
                }

                // _method is still set at this point, so CleanupMethod also detaches, calls
                // Cleanup on the handle and nulls the field.
                this.CleanupMethod();
                _method = null;
            }

            Logger.Debug("Cancel finished.");
        }

        public void Cleanup()
        {
            this.CleanupMethod();
        }

        /// <summary>
        /// Mirrors CancelMethod but calls Cleanup on the handle instead of Cancel. Errors are only
        /// logged. The loop calls this after each finished or failed run, which also stops the loop
        /// through _stopWorker.
        /// </summary>
        private void CleanupMethod()
        {
            Logger.Debug("Cleanup started.");

            if (this._method != null)
            {
                this._stopWorker = true;

                this._method.DeregisterEventHandler(Method_StateChanged);

                try
                {
                    Logger.Debug("_method.Cleanup() started.");
                    this._method.Cleanup();
                    Logger.Debug("_method.Cleanup() finished.");
                }
                catch
                {
                    Logger.Debug("_method.Cleanup() error encountered!");
                }
                _method = null;
            }

            Logger.Debug("Cleanup finished.");
        }

        /// <summary>
        /// Maps device state events onto executor states. Running always sets RunningState. Done
        /// advances to ReadingResultState only from RunningState, so a Done arriving after an error
        /// or cancel state does not start result reading. Other states are ignored. Exceptions,
        /// including any from change observers, are logged and not rethrown.
        /// </summary>
        private void Method_StateChanged(object sender, MethodStateEventArgs e)
        {
            try
            {
                MethodState methodState = e.State;
                Logger.Debug($"Method state changed to: {e.State}");

                switch (methodState)
                {
                    case MethodState.Running:
                        MethodExecutorState = MethodExecutorState.RunningState;
                        break;

                    case MethodState.Done:
                        if (this.MethodExecutorState == MethodExecutorState.RunningState)
                        {
                            this.MethodExecutorState = MethodExecutorState.ReadingResultState;
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
        }

        /// <summary>
        /// Returns at once. The loop runs on the thread pool and is never awaited, so its failures
        /// reach callers only through MethodExecutorState, Result and ErrorMessageFromDevice.
        /// </summary>
        protected void StartBackgroundWorker(CancellationToken cancellationToken)
        {
            this._stopWorker = false;
            BackgroundWorker(50, cancellationToken);
        }

        /// <summary>
        /// Polls every given number of milliseconds and does nothing until a handle exists and the
        /// state is ReadingResultState. It then processes the results once. It ends on token
        /// cancellation, on _stopWorker, or on a break.
        /// </summary>
        private void BackgroundWorker(int milliseconds, CancellationToken cancellationToken)
        {
            Task.Run(async () =>
            {
                while (!cancellationToken.IsCancellationRequested && !this._stopWorker)
                {
                    IMethodResult[] methodResults = null;

                    try
                    {
                        if (this._method != null)
                        {
                            if (this.MethodExecutorState == MethodExecutorState.ReadingResultState)
                            {
                                // Set before reading, so this branch runs once per run. On the
                                // success path there is no break, and the while check ends the
                                // loop after the next delay.
                                this._stopWorker = true;
                                // Waits 2 s before querying the error and results. A cancellation
                                // during this wait throws, and the catch below turns it into
                                // ErrorState.
                                await Task.Delay(2000, cancellationToken);

                                // Any error other than NoError counts as a cancelled run. For
                                // Aborded, the overridable AbortMethod is awaited first. No files
                                // are pulled, Result becomes Other and the state becomes
                                // MethodCancelledState.
                                if (this._method != null && this._method.GetError() != MethodError.NoError)
                                {
                                    if (this._method.GetError() == MethodError.Aborded)
                                    {
                                        await AbortMethod(this._method, _deviceCommunication, cancellationToken);
                                    }

                                    this.CleanupMethod();
                                    this.Result = ExecutorResult.Other;
                                    this.MethodExecutorState = MethodExecutorState.MethodCancelledState;
                                    break;
                                }

                                IMethodResult[] results = null;
                                if (this._method != null)
                                {
                                    // Snapshot into an array. An empty result collection gives an
                                    // empty array, not null. That case then finds no XML file and
                                    // ends in ErrorState at the Undefined check below.
                                    results = this._method.GetResults().ToArray();
                                    methodResults = results;
                                }

                                // All result files go under this shared temp directory, which is
                                // created when missing.
                                string workingDir = CommonBaseConstants.CertificateTempPath;

                                if (!Directory.Exists(workingDir))
                                {
                                    Directory.CreateDirectory(workingDir);
                                }

                                if (results != null)
                                {
                                    Logger.Debug($"Total files: {methodResults.Length}");

                                    for (int i = 0; i < methodResults.Length; i++)
                                    {
                                        Logger.Debug(methodResults[i].FileName);
                                    }

                                    string fileNameWithResult = string.Empty;
                                    string resultLocalPath = workingDir;

                                    for (int i = 0; i < methodResults.Length; i++)
                                    {
                                        string fileName = methodResults[i].FileName;

                                        string fileLocalPath = workingDir;

                                        // Each file is renamed to the test type plus its original
                                        // extension. For example, test Foo with the single result
                                        // r17.xml is saved as workingDir\Foo.xml.
                                        string newFileName = $"{this.TestType.ToString()}{Path.GetExtension(fileName)}";

                                        // With more than one result the files go into a subfolder
                                        // named after the test, e.g. workingDir\Foo\Foo.xml, and
                                        // the result file is read below from that same folder.
                                        if (methodResults.Length > 1)
                                        {
                                            fileLocalPath = Path.Combine(workingDir, this.TestType.ToString());
                                        }

                                        // Any name containing ".xml" is taken as the result file.
                                        // If several match, the last one in the array wins, and
                                        // ResultFilename exposes its local name.
                                        if (fileName.Contains(".xml"))
                                        {
                                            fileNameWithResult = newFileName;
                                            resultLocalPath = fileLocalPath;
                                            this.ResultFilename = newFileName;
                                        }

                                        Logger.Debug($"Filename from device: {methodResults[i].FileName}");
                                        Logger.Debug($"Start pull {methodResults[i].FileName}");

                                        if (!Directory.Exists(fileLocalPath))
                                        {
                                            Directory.CreateDirectory(fileLocalPath);
                                        }

                                        string fileFullPath = Path.Combine(fileLocalPath, newFileName);

                                        // The file is fetched from the device's results area under
                                        // its original device name and written to the renamed
                                        // local path.
                                        await _deviceCommunication.PullFile(cancellationToken, DeviceFileSystem.Results, results[i].FileName, fileFullPath);
                                        Logger.Debug($"Finish pull {methodResults[i].FileName}");
                                    }

                                    try
                                    {
                                        // If no XML file was found, this block is skipped and
                                        // Result stays Undefined, which leads to ErrorState below.
                                        if (fileNameWithResult != string.Empty)
                                        {
                                            string fileNameWithResultFullPath = Path.Combine(resultLocalPath, fileNameWithResult);

                                            // The verdict comes from the XML file. The record part
                                            // is built by the overridable GetFormattedResult,
                                            // which is given the connected device's serial number.
                                            Result = AquariusTableHelper.GetExecutorResultFromResultFile(fileNameWithResultFullPath);
                                            _recordService.AppendPart(this.GetFormattedResult(TestType, fileNameWithResultFullPath, _core.Context.DsmDevice.SerialNumber));
                                            string customerid = _core.Context.DsmDevice.DsmCustomer.Id;

                                            string id = ModuleData.SerialNumber;

                                            // For ModuleType.Eva the device is looked up by the
                                            // connected device's serial number instead of the
                                            // module's.
                                            if (ModuleData.ModuleType == ModuleType.Eva)
                                            {
                                                id = _core.Context.DsmDevice.SerialNumber;
                                            }

                                            // A failed device lookup is swallowed, and the record
                                            // is then finished with a null device.
                                            Device device = null;

                                            try
                                            {
                                                device = await _armService.GetDeviceAsync(customerid, id);
                                            }
                                            catch
                                            {

                                            }

                                            _recordService.FinishRecord(device, EnumToTranslatableKey.GetKey(TestType));
                                            // Clears the handle and stops the loop before the
                                            // final state is set below.
                                            CleanupMethod();
                                        }
                                    }
                                    catch
                                    {

                                        // Any failure while reading the verdict or writing the
                                        // record lists the pulled file names, sets
                                        // ReadingResultError with Result Other, cleans up and
                                        // leaves the loop.
                                        Logger.Debug("Contents of results");

                                        for (int i = 0; i < methodResults.Length; i++)
                                        {
                                            Logger.Debug(methodResults[i].FileName);
                                        }
                                        Logger.Debug("---End---");

                                        this._errorMessageFromDevice = AquariusText.ErrorReadingResultFile;

                                        this.Result = ExecutorResult.Other;
                                        this.MethodExecutorState = MethodExecutorState.ReadingResultError;
                                        this.CleanupMethod();
                                        break;
                                    }

                                    // Undefined after a successful read means the file carried no
                                    // verdict. This is reported with the same error text as an
                                    // unreadable file.
                                    if (Result != ExecutorResult.Undefined)
                                    {
                                        this.MethodExecutorState = MethodExecutorState.MethodFinishedState;
                                    }
                                    else
                                    {
                                        this._errorMessageFromDevice = AquariusText.ErrorReadingResultFile;

                                        Result = ExecutorResult.Other;
                                        this.MethodExecutorState = MethodExecutorState.ErrorState;
                                        this.CleanupMethod();
                                        break;
                                    }   
                                }
                                else
                                {
                                    // results is null only when _method was cleared, for example
                                    // by a cancel, between the abort check and the GetResults
                                    // call.
                                    this._errorMessageFromDevice = AquariusText.NoResultFilesFound;

                                    Result = ExecutorResult.Other;
                                    this.MethodExecutorState = MethodExecutorState.ErrorState;
                                    this.CleanupMethod();
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // Reached by any thrown error, such as a failed pull or a cancelled wait.
                        // It sets ErrorState and Result Other without cleaning up the handle.
                        // _stopWorker is already true here, so the loop ends after the delay
                        // unless the token throws first.
                        Logger.Debug($"last state = {this.MethodExecutorState}");
                        Logger.Error(exc);

                        if (methodResults != null)
                        {
                            Logger.Debug("Contents of results");

                            for (int i = 0; i < methodResults.Length; i++)
                            {
                                Logger.Debug(methodResults[i].FileName);
                            }
                            Logger.Debug("---End---");
                        }
                        else
                        {
                            Logger.Debug("methodResults = null");
                        }

                        this._errorMessageFromDevice = exc.Message;
                        this.MethodExecutorState = MethodExecutorState.ErrorState;
                        this.Result = ExecutorResult.Other;
                    }

                    // A cancellation during this delay throws out of the task body and ends the
                    // loop without any state change.
                    await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), cancellationToken);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Gets the formatted result.
        /// </summary>
        /// <param name="testType">Type of the test.</param>
        /// <param name="fullPath">Full path name.</param>
        /// <param name="titratorSerialNumber">Serial number of the titrator.</param>
        /// <returns>Formatted result.</returns>
        public virtual FormattedResult GetFormattedResult(AquariusTest testType, string fullPath, string titratorSerialNumber)
        {
            // The default ignores the serial number. Overrides can use it in the formatted result.
            return AquariusTableHelper.GetFormattedResultForRecord(testType, fullPath);
        }

        /// <summary>
        /// The base version does nothing and returns a completed task. Override it to perform a
        /// device-side abort when a run ends with Aborded.
        /// </summary>
        protected virtual Task AbortMethod(IMethod method, IDeviceCommunication deviceCommunication, CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }
        #endregion
    }
}
