/*
 * Base for activities that run device tests on each module of one type as checklists, then record
 * the outcome and, when a report file handler is set, add customer report sections.
 * OnInitializeAsync must run first: it requires a connection, initializes the module managers,
 * builds one ChecklistTest per module, checks the modules against the device database and the
 * customer's devices, and starts a record. ExecuteTest hands one item to the method executor and
 * subscribes to its PropertyChanged. MethodExecutor_PropertyChanged then mirrors the executor's
 * states into ChecklistTestState, stores the result or error on the current item and unsubscribes
 * once the run ends. Finish derives the overall Result, writes report entries for manual
 * checklists and closes the record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    /// <summary>
    /// Subclasses supply ActivityNameTextId, ModuleType and TestType; everything else can be
    /// inherited.
    /// </summary>
    public abstract class ChecklistTestBaseActivity : BaseActivity, IReportActivity
    {
        #region Attributes

        /// <summary>
        /// Static, so one logger is shared by every instance of every subclass.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Null until OnInitializeAsync or UpdateChecklistTests sets it; Reset, CreateRecord and
        /// GetExecutorResult iterate it directly and so need one of those to have run.
        /// </summary>
        private IEnumerable<IChecklistTest> _checklistTests;

        private readonly ITestList _testList;
        /// <summary>
        /// Optional; null when the subclass passes none, and handed to each ChecklistTest as is.
        /// </summary>
        private readonly IChecklistItems _manualChecklist;
        private readonly ICore _core;
        private readonly IArmService _armService;
        private readonly IDeviceCommunication _deviceCommunication;
        private readonly IAquariusBaseModuleManager _moduleManager;
        private readonly IConnectedModuleManager _connectedModuleManager;
        private readonly IMethodExecutorBase _methodExecutor;
        /// <summary>
        /// Optional: the constructor does not check it, and OnInitializeAsync skips its
        /// InitializeData when it is null.
        /// </summary>
        private readonly IFunctionalTestToolsDataList _functionalTestToolDataList;
        private readonly IEventNotifier _eventNotifier;
        private readonly IRecordService _recordService;

        /// <summary>
        /// The item whose run is in progress; ExecuteTest sets it and only MethodFinishedState
        /// clears it back to null.
        /// </summary>
        private IChecklistTestItem _currentTest;
        private string _errorMessageFromDevice;
        /// <summary>
        /// True exactly while a non-null report file handler has been set.
        /// </summary>
        private bool _needsCustomerReportEntry;
        #endregion

        #region Properties

        /// <summary>
        /// Sealed: subclasses change the shown name only through ActivityNameTextId.
        /// </summary>
        public sealed override string Name
        {
            get
            {
                return LocalizationManager.Translate(ActivityNameTextId);
            }
        }

        /// <summary>
        /// Calls CreateOptions on the test list on every read.
        /// </summary>
        public IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get
            {
                return _testList.CreateOptions();
            }
        }

        /// <summary>
        /// Null before initialization; CanFinish and HasUnsavedData check for that.
        /// </summary>
        public IEnumerable<IChecklistTest> ChecklistTests
        {
            get
            {
                return _checklistTests;
            }
        }

        public abstract string ActivityNameTextId { get; }
        protected abstract ModuleType ModuleType { get; }
        protected abstract AquariusTest TestType { get; }

        /// <summary>
        /// When a subclass returns true, each finished run calls CreateResultFileExport, which does
        /// nothing unless also overridden.
        /// </summary>
        protected virtual bool RequiresResultFileExport { get { return false; } }

        /// <summary>
        /// Set only through SetCustomerReportFileHandler; CreateCustomerReportEntry uses it without
        /// a null check, and within this class it is only called while _needsCustomerReportEntry is
        /// true.
        /// </summary>
        protected ICustomerReportFileHandler CustomerReportFileHandler { get; private set; }

        /// <summary>
        /// Last device error message copied in from the executor; it is not cleared when a later
        /// run succeeds.
        /// </summary>
        public string ErrorMessageFromDevice { get { return _errorMessageFromDevice; } }

        private ChecklistTestState _checklistTestState = ChecklistTestState.InitializeState;

        /// <summary>
        /// Setting it always raises PropertyChanged, even when the value does not change.
        /// </summary>
        public ChecklistTestState ChecklistTestState
        {
            get { return _checklistTestState; }
            set
            {
                _checklistTestState = value;
                RaisePropertyChanged("ChecklistTestState");
            }
        }

        /// <summary>
        /// Reads true until OnInitializeAsync has checked the modules, so nothing is flagged before
        /// that.
        /// </summary>
        private bool _modulesAreInDsm = true;

        public bool ModulesAreInDsm
        {
            get { return _modulesAreInDsm; }
            private set
            {
                _modulesAreInDsm = value;
                RaisePropertyChanged("ModulesAreInDsm");
            }
        }

        /// <summary>
        /// Same default as ModulesAreInDsm; the customer id check replaces it during
        /// OnInitializeAsync.
        /// </summary>
        private bool _modulesHaveSameCustomerIdAsEva = true;

        public bool ModulesHaveSameCustomerIdAsEva
        {
            get { return _modulesHaveSameCustomerIdAsEva; }
            private set
            {
                _modulesHaveSameCustomerIdAsEva = value;
                RaisePropertyChanged("ModulesHaveSameCustomerIdAsEva");
            }
        }

        /// <summary>
        /// Unsaved when remarks are non-empty or any test reports unsaved data; with empty remarks
        /// and no tests yet, false.
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                return
                    Remarks.Length > 0 ||
                    ChecklistTests != null && ChecklistTests.Any(checklistTest => checklistTest.HasUnsavedData);
            }
        }

        private string _remarks = "";

        public string Remarks
        {
            get { return _remarks; }
            set
            {
                // Up to 300 characters are accepted; 301 throws and leaves the current remarks
                // unchanged.
                if (value.Length > 300)
                {
                    throw new ArgumentException(string.Format(AquariusText.ArgumentExceptionMaxCharacters, 300));
                }
                // Rejects the value if it contains any of the characters in
                // AquariusConstants.InvalidCharacters.
                if (value.IndexOfAny(AquariusConstants.InvalidCharacters) != -1)
                {
                    throw new ArgumentException(AquariusText.NotAllowedCharacters);
                }
                // Raises PropertyChanged only on a real change.
                if (value != _remarks)
                {
                    _remarks = value;
                    RaisePropertyChanged("Remarks");
                }
            }
        }

        /// <summary>
        /// False before initialization; with an empty test list All returns true, so an activity
        /// with no modules can finish at once.
        /// </summary>
        public bool CanFinish
        {
            get
            {
                if (ChecklistTests == null)
                {
                    return false;
                }
                return ChecklistTests.All(x => x.CanFinish);
            }
        }

        #endregion

        /// <summary>
        /// All services except functionalTestToolDataList and manualChecklist must be non-null;
        /// they are checked in parameter order, so the first null one is named in the exception.
        /// </summary>
        public ChecklistTestBaseActivity(ITestList testList,
            ICore core, IArmService armService,
            IDeviceCommunication deviceCommunication,
            IAquariusBaseModuleManager moduleManager,
            IConnectedModuleManager connectedModuleManager,
            IMethodExecutorBase methodExecutor,
            IFunctionalTestToolsDataList functionalTestToolDataList,
            IEventNotifier eventNotifier,
            IRecordService recordService,
            IChecklistItems manualChecklist = null)
        {
            if (testList == null)
            {
                throw new ArgumentNullException("testList");
            }
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            if (armService == null)
            {
                throw new ArgumentNullException("armService");
            }
            if (deviceCommunication == null)
            {
                throw new ArgumentNullException("deviceCommunication");
            }
            if (moduleManager == null)
            {
                throw new ArgumentNullException("moduleManager");
            }
            if (connectedModuleManager == null)
            {
                throw new ArgumentNullException("connectedModuleManager");
            }
            if (methodExecutor == null)
            {
                throw new ArgumentNullException("methodExecutor");
            }
            if (eventNotifier == null)
            {
                throw new ArgumentNullException("eventNotifier");
            }
            if (recordService == null)
            {
                throw new ArgumentNullException("recordService");
            }

            _testList = testList;

            _core = core;
            _armService = armService;
            _deviceCommunication = deviceCommunication;
            _moduleManager = moduleManager;
            _connectedModuleManager = connectedModuleManager;
            _methodExecutor = methodExecutor;
            _functionalTestToolDataList = functionalTestToolDataList;
            _eventNotifier = eventNotifier;
            _recordService = recordService;

            _manualChecklist = manualChecklist;
        }

        /// <summary>
        /// Resets every checklist test; needs _checklistTests to be set.
        /// </summary>
        protected void Reset()
        {
            foreach (var checklistTest in _checklistTests)
            {
                checklistTest.Reset();
            }
        }

        /// <summary>
        /// The test list is built only after the managers are initialized, because it reads the
        /// modules from _moduleManager.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Throws when disconnected, whereas ExecuteTest publishes a ConnectionRequiredEvent
            // instead.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            await _moduleManager.Initialize(cancellationToken);

            // The connected manager is initialized here only when the module manager is a
            // DefinedBaseModuleManager; otherwise this method does not initialize it.
            if (_moduleManager is DefinedBaseModuleManager)
            {
                await _connectedModuleManager.Initialize(cancellationToken);
            }

            await _deviceCommunication.PerformConnectionCheck(cancellationToken);

            _checklistTests = await GetInitializedTestList(cancellationToken);
            Reset();

            // Each of these checks asks the module manager for the module list again.
            ModulesAreInDsm = await AllModulesAreInDsm(cancellationToken);
            ModulesHaveSameCustomerIdAsEva = await AllModulesHaveSameCustomerIdAsEva(cancellationToken);

            if (_functionalTestToolDataList != null)
            {
                _functionalTestToolDataList.InitializeData();
            }
            // The record is named by the runtime type's full name, so each subclass gets its own
            // record name.
            _recordService.StartRecord(GetType().FullName);

            // The base initialization runs last, after the tests and record are ready.
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Builds one ChecklistTest per module in the order returned, numbering from 1 and passing
        /// true as the last argument only for the first; for three modules that gives 1, 2, 3 and
        /// true, false, false. Each test is initialized before it is added, and its PropertyChanged
        /// is forwarded through ChecklistTest_PropertyChanged.
        /// </summary>
        protected virtual async Task<List<IChecklistTest>> GetInitializedTestList(CancellationToken cancellationToken)
        {
            var checklistTests = new List<IChecklistTest>();
            var modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken);
            var moduleCount = 1;
            foreach (var module in modules)
            {
                var checklistTest = new ChecklistTest(_testList, _manualChecklist, _moduleManager, module, moduleCount++, checklistTests.Count < 1);
                await checklistTest.InitializeAsync(cancellationToken);
                checklistTest.PropertyChanged += ChecklistTest_PropertyChanged;
                checklistTests.Add(checklistTest);
            }

            return checklistTests;
        }

        /// <summary>
        /// If not connected, a ConnectionRequiredEvent is published; a canceled event ends the
        /// call, otherwise the test runs anyway.
        /// </summary>
        public async Task ExecuteTest(IChecklistTestItem checklistTestItem)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                var connectionRequiredEvent = new ConnectionRequiredEvent();
                _eventNotifier.Publish(connectionRequiredEvent);
                if (connectionRequiredEvent.IsCanceled)
                {
                    return;
                }
            }

            // Items without settings run with an empty config file list.
            var configFileFullPathList = new List<string>();
            if (checklistTestItem is IChecklistTestItemWithSettings)
            {
                configFileFullPathList = ((IChecklistTestItemWithSettings)checklistTestItem).GetConfigFileFullPathList();
            }

            // With a report pending, a missing software version is filled in before the run as
            // well as after it.
            if (_needsCustomerReportEntry && checklistTestItem.ModuleData.SoftwareVersion == string.Empty)
            {
                UpdateDefinedModuleSoftwareVersion(checklistTestItem.ModuleData);
            }

            // The item is remembered for the state handler, and both its own reset and the
            // subclass hook run before the executor starts.
            _currentTest = checklistTestItem;
            _currentTest.ResetTest();
            ResetTest(_currentTest);
            // Subscribing before ExecuteMethod lets the handler see every state change of this
            // run; the handler unsubscribes on MethodFinishedState, MethodCancelledState and the
            // four error states.
            _methodExecutor.PropertyChanged += MethodExecutor_PropertyChanged;
            // Passes the token of the activity's CancellationTokenSource; this method takes no
            // token of its own.
            await ExecuteMethod(_currentTest.TestType, configFileFullPathList, _currentTest.ModuleData, CancellationTokenSource.Token);
        }

        /// <summary>
        /// Overridable step that runs one test; by default it forwards straight to the method
        /// executor.
        /// </summary>
        protected virtual async Task ExecuteMethod(
            AquariusTest testType,
            List<string> configFileFullPathList,
            IModuleData moduleData,
            CancellationToken cancellationToken)
        {
            await _methodExecutor.ExecuteMethod(testType, configFileFullPathList, moduleData, cancellationToken);
        }

        /// <summary>
        /// Runs on every executor PropertyChanged while subscribed.
        /// </summary>
        void MethodExecutor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any other property is logged and forwarded under the fixed name
            // MethodExecutor_PropertyChanged.
            if (e.PropertyName != "MethodExecutorState")
            {
                Logger.Debug(string.Format("Received PropertyChanged event: {0}", e.PropertyName));
                RaisePropertyChanged("MethodExecutor_PropertyChanged");
                return;
            }
            switch (_methodExecutor.MethodExecutorState)
            {
                // The progress states map one to one onto ChecklistTestState values of the same
                // name.
                case MethodExecutorState.InitializeState:
                    ChecklistTestState = ChecklistTestState.InitializeState;
                    break;
                case MethodExecutorState.SelectConfigFileState:
                    ChecklistTestState = ChecklistTestState.SelectConfigFileState;
                    break;
                case MethodExecutorState.PreparingDeviceBeforeExecuting:
                    ChecklistTestState = ChecklistTestState.PreparingDeviceBeforeExecuting;
                    break;
                case MethodExecutorState.OpenAndSendConfigFileState:
                    ChecklistTestState = ChecklistTestState.OpenAndSendConfigFileState;
                    break;
                case MethodExecutorState.RunningState:
                    ChecklistTestState = ChecklistTestState.RunningState;
                    break;
                case MethodExecutorState.ReadingResultState:
                    ChecklistTestState = ChecklistTestState.ReadingResultState;
                    break;
                case MethodExecutorState.FinishedState:
                    ChecklistTestState = ChecklistTestState.FinishedState;
                    break;
                // Stores the result on the item before the optional export and report entry, which
                // read the item.
                case MethodExecutorState.MethodFinishedState:
                    _currentTest.SetResult(_methodExecutor.Result);
                    // A Succeed or Failed run clears any error text left from an earlier run;
                    // other results keep it.
                    if (_methodExecutor.Result == ExecutorResult.Succeed || _methodExecutor.Result == ExecutorResult.Failed)
                    {
                        _currentTest.SetErrorText("");
                    }

                    if (RequiresResultFileExport)
                    {
                        CreateResultFileExport(_methodExecutor.TestType, _methodExecutor.ResultFilename, _currentTest);
                    }
                    if (_needsCustomerReportEntry)
                    {

                        // Fills a still-empty software version again before the report section
                        // copies it.
                        if (_currentTest.ModuleData.SoftwareVersion == string.Empty)
                        {
                            UpdateDefinedModuleSoftwareVersion(_currentTest.ModuleData);
                        }

                        string resultFileName = _methodExecutor.ResultFilename;
                        AquariusTest testType = _methodExecutor.TestType;
                        IModuleData moduleData = _currentTest.ModuleData;
                        GenericRecord testSettings = null;
                        if (_currentTest is IChecklistTestItemWithSettings)
                        {
                            testSettings = ((IChecklistTestItemWithSettings)_currentTest).GetTestSettings();
                        }
                        // Result is set before the entry is written, because CreateReportSection
                        // puts Result.ToString() into the section.
                        Result = GetExecutorResult();
                        CreateCustomerReportEntry(testType, resultFileName, moduleData, testSettings);
                    }
                    // Only this state clears _currentTest; the cancelled and error states keep it.
                    _currentTest = null;
                    _methodExecutor.PropertyChanged -= MethodExecutor_PropertyChanged;
                    ChecklistTestState = ChecklistTestState.MethodFinishedState;
                    break;
                // Records the executor's result on the item but leaves the item's error text as it
                // is.
                case MethodExecutorState.MethodCancelledState:
                    _currentTest.SetResult(_methodExecutor.Result);
                    _methodExecutor.PropertyChanged -= MethodExecutor_PropertyChanged;
                    ChecklistTestState = ChecklistTestState.MethodCancelledState;
                    break;
                // Each error state unsubscribes, then copies the executor's device message to
                // ErrorMessageFromDevice and to the item before the state changes, so listeners
                // can read the text.
                case MethodExecutorState.ErrorState:
                    _methodExecutor.PropertyChanged -= MethodExecutor_PropertyChanged;
                    _errorMessageFromDevice = _methodExecutor.ErrorMessageFromDevice;
                    _currentTest.SetErrorText(ErrorMessageFromDevice);
                    ChecklistTestState = ChecklistTestState.ErrorState;
                    break;
                case MethodExecutorState.ExecuteMethodErrorState:
                    _methodExecutor.PropertyChanged -= MethodExecutor_PropertyChanged;
                    _errorMessageFromDevice = _methodExecutor.ErrorMessageFromDevice;
                    _currentTest.SetErrorText(ErrorMessageFromDevice);
                    ChecklistTestState = ChecklistTestState.ExecuteMethodErrorState;
                    break;
                case MethodExecutorState.StartMethodErrorState:
                    _methodExecutor.PropertyChanged -= MethodExecutor_PropertyChanged;
                    _errorMessageFromDevice = _methodExecutor.ErrorMessageFromDevice;
                    _currentTest.SetErrorText(ErrorMessageFromDevice);
                    ChecklistTestState = ChecklistTestState.StartMethodErrorState;
                    break;
                case MethodExecutorState.ReadingResultError:
                    _methodExecutor.PropertyChanged -= MethodExecutor_PropertyChanged;
                    _errorMessageFromDevice = _methodExecutor.ErrorMessageFromDevice;
                    _currentTest.SetErrorText(ErrorMessageFromDevice);
                    ChecklistTestState = ChecklistTestState.ReadingResultError;
                    break;
            }
            // Also runs for executor states the switch does not list, logging the unchanged state.
            Logger.Debug(string.Format("Current ChecklistTestState: {0}", ChecklistTestState));
        }

        /// <summary>
        /// Unsubscribes before cancelling, so the executor's cancellation states no longer reach
        /// this activity.
        /// </summary>
        protected override void OnDeactivate()
        {
            _methodExecutor.PropertyChanged -= MethodExecutor_PropertyChanged;
            _methodExecutor.Cancel();
            base.OnDeactivate();
        }

        protected override async Task OnCancelAsync()
        {
            _methodExecutor.PropertyChanged -= MethodExecutor_PropertyChanged;
            _methodExecutor.Cancel();
            // Result becomes Cancel whatever earlier runs set.
            Result = ExecutorResult.Cancel;
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Result is computed before the report entries and the record, and RaiseCompleted comes
        /// last; the returned task is already complete.
        /// </summary>
        public virtual Task Finish()
        {
            Result = GetExecutorResult();
            if (_needsCustomerReportEntry)
            {
                CreateCustomerReportEntry(TestType, ChecklistTests);
            }
            CreateRecord();

            RaiseCompleted();
            return Task.FromResult(0);
        }

        /// <summary>
        /// Builds the results record: a Base:Results title, then per test its name as a title when
        /// non-empty, one parameter per item with its checked option, and the checked manual
        /// checklist items after a blank separator; a blank line and the remarks close it before
        /// the record is appended and finished under ActivityNameTextId.
        /// </summary>
        public void CreateRecord()
        {
            var record = new FormattedResult();

            record.AppendTitle(new Title { Key = "Base:Results" });
            foreach (var checklistTest in _checklistTests)
            {
                // Tests whose list has no options add nothing here.
                if (checklistTest.ChecklistOptions.Any())
                {
                    if (checklistTest.Name != string.Empty)
                    {
                        record.AppendTitle(new Title { Key = checklistTest.Name });
                    }
                    foreach (var checklistTestItem in checklistTest.Checklist)
                    {
                        // First throws if an item has no checked option, so every item of such a
                        // test must be answered before this runs.
                        record.AppendParameter(new ChecklistParameter
                        {
                            Key = checklistTestItem.TextKey,
                            Value = checklistTestItem.Options.First(option => option.IsChecked).NameKey
                        });
                    }
                }

                // The manual checklist is cast to ISingleBaseChecklist and must be one.
                if(checklistTest.HasManualChecklist && ((ISingleBaseChecklist)checklistTest.ManualChecklist).ChecklistOptions.Any())
                {
                    int count=0;
                    foreach (var checklistItem in ((ISingleBaseChecklist)checklistTest.ManualChecklist).Checklist)
                    {
                        IChecklistItemOption checkedOption = checklistItem.Options.FirstOrDefault(option => option.IsChecked);
                        if (checkedOption != null)
                        {
                            // The blank separator is added once, before the first checked item;
                            // unchecked items are skipped, so a manual checklist with nothing
                            // checked adds nothing.
                            if (count++ == 0)
                            {
                                record.AppendParameter(new ChecklistParameter
                                {
                                    Key = ""
                                });
                            }
                            record.AppendParameter(new ChecklistParameter
                            {
                                Key = checklistItem.TextKey,
                                Value = checkedOption.NameKey
                            });
                        }
                    }
                }
            }

            record.AppendParameter(new ChecklistParameter
            {
                Key = ""
            });

            record.AppendParameter(new ChecklistParameter
            {
                Key = "Base:RemarksTitle",
                Value = Remarks
            });

            _recordService.AppendPart(record);
            _recordService.FinishRecord(ActivityNameTextId);
        }

        /// <summary>
        /// Without any options the result is Succeed. Otherwise it is Failed if any test failed,
        /// Succeed if none did, and NotExecuted if all were not executed: [NotExecuted, Succeed]
        /// gives Succeed, [Failed, Succeed] gives Failed, [NotExecuted, NotExecuted] gives
        /// NotExecuted. An empty test list passes both All checks and gives NotExecuted.
        /// </summary>
        private ExecutorResult GetExecutorResult()
        {
            ExecutorResult result;
            if (ChecklistOptions.Any())
            {
                result = _checklistTests.All(checklistTest => checklistTest.GetExecutorResult() != ExecutorResult.Failed)
                    ? ExecutorResult.Succeed
                    : ExecutorResult.Failed;

                if (_checklistTests.All(checklistTest => checklistTest.GetExecutorResult() == ExecutorResult.NotExecuted))
                {
                    result = ExecutorResult.NotExecuted;
                }
            }
            else
            {
                result = ExecutorResult.Succeed;
            }
            return result;
        }

        /// <summary>
        /// A null handler switches report entries off; any other value switches them on.
        /// </summary>
        public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            _needsCustomerReportEntry = customerReportFileHandler != null;
            CustomerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// The section title is the test type name plus the serial number when there is one; for
        /// DDriveAdjustment and serial 123 it is "DDriveAdjustment 123", and with an empty serial
        /// just "DDriveAdjustment". The current Result is the section's status text.
        /// </summary>
        private Section CreateReportSection(AquariusTest testType, IModuleData moduleData)
        {
            var moduleAndSerialNr = string.Format("{0}", testType);

            if (moduleData.SerialNumber != string.Empty)
            {
                moduleAndSerialNr += string.Format(" {0}", moduleData.SerialNumber);
            }

            var reportItem = new Section(moduleAndSerialNr, "", Result.ToString());
            ICustomerReportItem moduleNameText = new Text("ModuleName", moduleData.Name);
            ICustomerReportItem serialNumberText = new Text("SerialNumber", moduleData.SerialNumber);
            ICustomerReportItem softwareVersionText = new Text("SoftwareVersion", moduleData.SoftwareVersion);
            reportItem.addChild(ref moduleNameText);
            reportItem.addChild(ref serialNumberText);
            reportItem.addChild(ref softwareVersionText);
            return reportItem;
        }

        protected void CreateCustomerReportEntry(AquariusTest testType, string resultFileName, IModuleData moduleData, GenericRecord testSettings)
        {
            var reportSection = CreateReportSection(testType, moduleData);

            var tempPath = CommonBaseConstants.CertificateTempPath;
            // The result file is looked up by name in the certificate temp folder.
            var resultFilePath = Path.Combine(tempPath, resultFileName);

            // The section title above was built before this, so it keeps BuretteRfid while the
            // tables use DDriveRfid.
            if (TestType == AquariusTest.DDriveFunctionalTest && testType == AquariusTest.BuretteRfid)
            {
                // RFID tests for storage drive activity do not contain test equipment and are marked with BuretteRfid, but should be treated as the activity test DDriveRfid
                testType = AquariusTest.DDriveRfid;
            }

            // Result tables are added first, then the test equipment tables.
            foreach (ICustomerReportItem table2 in AquariusTableHelper.GetTablesForReport(testType, resultFilePath, moduleData, _functionalTestToolDataList))
            {
                // Copied to a local because a foreach variable cannot be passed by ref.
                var table = table2;
                reportSection.addChild(ref table);
            }

            foreach (ICustomerReportItem table2 in AquariusTableHelper.GetTestEquipmentTablesForReport(testType, _functionalTestToolDataList))
            {
                var table = table2;
                reportSection.addChild(ref table);
            }
            CustomerReportFileHandler.AddDataToFile(reportSection);
        }

        /// <summary>
        /// Adds a section only for tests with a manual checklist, using the activity's TestType for
        /// all of them.
        /// </summary>
        protected void CreateCustomerReportEntry(AquariusTest testType, IEnumerable<IChecklistTest> checklistTests)
        {
            foreach (var checklistTest in checklistTests)
            {
                if (checklistTest.HasManualChecklist)
                {
                    var reportSection = CreateReportSection(testType, checklistTest.ModuleData);
                    foreach (ICustomerReportItem table2 in AquariusTableHelper.GetTablesForReport(testType, checklistTest.ManualChecklist))
                    {
                        var table = table2;
                        reportSection.addChild(ref table);
                    }
                    CustomerReportFileHandler.AddDataToFile(reportSection);
                }
            }
        }

        /// <summary>
        /// Forwards every checklist test change under one fixed property name.
        /// </summary>
        protected void ChecklistTest_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ChecklistTest_PropertyChanged");
        }

        /// <summary>
        /// Replaces the tests, resets them and starts a new record; unlike GetInitializedTestList
        /// it attaches no PropertyChanged handler to them.
        /// </summary>
        protected void UpdateChecklistTests(List<IChecklistTest> checklistTests)
        {
            _checklistTests = checklistTests;
            Reset();
            _recordService.StartRecord(GetType().FullName);
        }

        /// <summary>
        /// Does nothing by default; called only when RequiresResultFileExport is true.
        /// </summary>
        protected virtual void CreateResultFileExport(
            AquariusTest testType,
            string resultFileName,
            IChecklistTestItem testItem)
        {
        }

        /// <summary>
        /// Does nothing by default; ExecuteTest calls it after the item's own ResetTest and before
        /// the run.
        /// </summary>
        protected virtual void ResetTest(IChecklistTestItem testItem)
        {

        }


        /// <summary>
        /// True when GetDevicesAsync returns at least one device for every module's serial number;
        /// it stops at the first module with none, and is true when there are no modules.
        /// </summary>
        private async Task<bool> AllModulesAreInDsm(CancellationToken cancellationToken)
        {
            var modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken);

            foreach (var module in modules)
            {
                var devices = await _armService.GetDevicesAsync(module.SerialNumber);
                if (devices.Length == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the devices of the core's DSM customer with model types Titrator and Accessories
        /// once, then fails on the first module whose serial number is not among them; no modules
        /// gives true.
        /// </summary>
        private async Task<bool> AllModulesHaveSameCustomerIdAsEva(CancellationToken cancellationToken)
        {
            var modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken);
            var accessory = await _armService.GetDevicesByCustomerIdAndModelTypesAsync(_core.Context.DsmDevice.DsmCustomer.Id, new[] { "Titrator", "Accessories" }, false);
            
            foreach (var module in modules)
            {
                if (accessory.All(x => x.SerialNumber != module.SerialNumber))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only defined module managers are updated; the version comes from the connected module
        /// manager, and an empty one changes nothing. A found version is stored and the defined
        /// modules are saved at once.
        /// </summary>
        private void UpdateDefinedModuleSoftwareVersion(IModuleData moduleData)
        {
            if (!(_moduleManager is IDefinedBaseModuleManager))
            {
                return;
            }
            IDefinedBaseModuleManager definedModuleManager = _moduleManager as IDefinedBaseModuleManager;
            string softwareVersion = _connectedModuleManager.GetSoftwareVersion(moduleData.ModuleType, moduleData.ModuleNumber, moduleData.SerialNumber);
            if (softwareVersion == string.Empty)
            {
                return;
            }
            definedModuleManager.UpdateSoftwareVersion(moduleData.ModuleType, moduleData.SerialNumber, softwareVersion);
            definedModuleManager.SaveDefinedModules();
        }
    }
}
