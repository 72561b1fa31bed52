/*
 * Runs two device tests from a checklist activity: a standard fill pump test and an extended
 * pressure leakage test. It records each outcome as Pass, Fail or N/A on the matching checklist
 * item. ActPxManTestsState is the shared state that drives the view converters, the pressure
 * notification handler and a 500 ms background poll of the device's last error. The lifecycle runs
 * in a fixed order. Initialization reads instrument info and subscribes to pressure notifications.
 * Activation requires an active core and resets the mechanics, and after activation the poller
 * starts. Test runs go through DoFunctionAsync, which fills result collections and ErrorList, and
 * CreateRecord later writes both into the record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxPressureLeakageTests
{
    public class PressureLeakageTestsActivity : DrabeBexChecklistBaseActivity
    {
        /// <summary>
        /// The core is checked for CoreState on activation and is wrapped in a new
        /// DrabeBexCommunication for every ExecuteMethod call.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// ErrorData holds the entry most recently built by AddToErrorList and is replaced on each
        /// non-zero error.
        /// </summary>
        private IDrabeBexTestError ErrorData;
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        /// <summary>
        /// ErrorList collects only errors with a non-zero code, each tagged with the test or
        /// function name. It is printed in the record's device error section.
        /// </summary>
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

        /// <summary>
        /// Rows of the standard test, cleared at the start of each standard run so that only the
        /// latest run is recorded.
        /// </summary>
        public ObservableCollection<PressureLeakageTestResultItem> PressureLeakageTestResultItems =
            new ObservableCollection<PressureLeakageTestResultItem>();

        /// <summary>
        /// Rows of the extended test, cleared at the start of each extended run.
        /// </summary>
        public ObservableCollection<PressureLeakageTestResultItem> PressureLeakageExtendedPxTestResultItems =
            new ObservableCollection<PressureLeakageTestResultItem>();

        private ChecklistItem[] _items;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private IRecordService _recordService;
        private DrabeBexInstrumentInfo _instrumentInfo;
        /// <summary>
        /// Each of these constants serves as item text when the checklist is built and as the
        /// identifier that SetResult and DeleteResult match. It is also the test name in error
        /// entries, so the same value must be used in all of these places.
        /// </summary>
        private const string PressureLeakageText = "Pressure leakage test";
        private const string FilPumpText = "Fill pump test";
        private string _deviceMessage;
        private float actSystemPressure1;
        private float actSystemPressure2;

        private PressureLeakageTestsState _actPxManTestsState = PressureLeakageTestsState.ReadyState;
        /// <summary>
        /// The last error read by the background poller, written from a thread-pool thread.
        /// </summary>
        private jalraRio.DrabeBexError actErrorState = new DrabeBexError();

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        public override string Name => DrabeBexText.PxPressureLeakageTestsTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;


        /// <summary>
        /// Each call builds new option objects, so the two checklist items never share options and
        /// checking one item's option leaves the other item untouched. N/A starts checked.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
                   {
                       new ChecklistItemOption()
                       {
                           Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Passed
                       },
                       new ChecklistItemOption()
                       {
                           Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Failed
                       },
                       new ChecklistItemOption()
                       {
                           Name = Text.NA, RelatedResult = ExecutorResult.NotApplicable, IsChecked = true
                       }
                   };
        }



        /// <summary>
        /// Holds the error message and detail of the last failing device call, joined by a space.
        /// </summary>
        public string DeviceMessage
        {
            get => _deviceMessage;

            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }


        /// <summary>
        /// Set by the pressure notification handler. ActSystemPressure1 carries the standard test's
        /// pressure, and ActSystemPressure2 stays 0 during that test.
        /// </summary>
        public float ActSystemPressure1
        {
            get => actSystemPressure1;

            set
            {
                actSystemPressure1 = value;
                RaisePropertyChanged(nameof(ActSystemPressure1));
            }
        }

        public float ActSystemPressure2
        {
            get => actSystemPressure2;

            set
            {
                actSystemPressure2 = value;
                RaisePropertyChanged(nameof(ActSystemPressure2));
            }
        }


        /// <summary>
        /// Each change raises PropertyChanged, which the converters use to enable, disable or hide
        /// parts of the view. The background poller also sets it from a worker thread.
        /// </summary>
        public PressureLeakageTestsState ActPxManTestsState
        {
            get => _actPxManTestsState;

            private set
            {
                _actPxManTestsState = value;
                RaisePropertyChanged(nameof(ActPxManTestsState));
            }
        }


        /// <summary>
        /// ResetMechanicsAsync swallows its exceptions, so Finish is reached even when the reset
        /// fails.
        /// </summary>
        public async Task Proceed()
        {
            await ResetMechanicsAsync();
            State = ChecklistActivityState.ReadyToFinish;
            await Finish();
        }

        /// <summary>
        /// Rebuilding the items with fresh options before the base reset starts both tests at N/A.
        /// </summary>
        protected override void OnReset()
        {
            var items = new List<ChecklistItem>();
            items.Add(new ChecklistItem(string.Empty, FilPumpText, DrabeBexText.FillPumpTestResultIs, CreateOptions()));
            items.Add(new ChecklistItem(string.Empty, PressureLeakageText, DrabeBexText.LeakagePressureTestResultIs,
                CreateOptions()));
            _items = items.ToArray();
            base.OnReset();
        }

        public PressureLeakageTestsActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.RecordSaved, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }


        /// <summary>
        /// The extended test is stopped before the reset. An exception from the stop call
        /// propagates, which skips the reset and the base cancel. The stop also resets the pressure
        /// leakage item to N/A through DeleteResult.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            await StopExtendedTestAsyncAsync();
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }


        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // The poller is started without awaiting it and runs until the activation token is
            // cancelled.
            BackgroundWorker(500, cancellationToken);
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation is refused before any device call when the core is not active.
            if (_core.CoreState != CoreState.Active)
            {
                throw new ConnectionRequiredException();
            }
            await ResetMechanicsAsync();
            await base.OnActivateAsync(cancellationToken);
        }
        

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The instrument info is kept for the software version row in CreateRecord, so
            // initialization must happen before a record is created.
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            _drabeBexCommunication
                .GetDrabeBexConnection()
                .GetJalraRio()
                .evtDrabeBexPressureNotifReceived += JalraRioOnevtDrabeBexPressureNotifReceived;
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// The first pressure value goes to the property of the test that is running, and the other
        /// property is zeroed. For example, e.pressure[0] = 2.5 during ExtendedTestRunningState
        /// gives ActSystemPressure2 = 2.5 and ActSystemPressure1 = 0. Any other state zeroes both.
        /// </summary>
        private void JalraRioOnevtDrabeBexPressureNotifReceived(object sender,
            DrabeBexPXPressureEventArgs e)
        {
            if (ActPxManTestsState == PressureLeakageTestsState.StandardTestRunningState)
            {
                ActSystemPressure1 = e.pressure[0];
                ActSystemPressure2 = 0;
            }
            else if (ActPxManTestsState == PressureLeakageTestsState.ExtendedTestRunningState)
            {
                ActSystemPressure2 = e.pressure[0];
                ActSystemPressure1 = 0;
            }
            else
            {
                ActSystemPressure1 = 0;
                ActSystemPressure2 = 0;
            }
        }

        protected override void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any checklist change after a finished test returns the state to Ready. That disables
            // the grid and re-enables target value input through the converters.
            if (ActPxManTestsState == PressureLeakageTestsState.StandardTestDoneState ||
                ActPxManTestsState == PressureLeakageTestsState.ExtendedTestDoneState)
            {
                ActPxManTestsState = PressureLeakageTestsState.ReadyState;
            }

            base.Item_PropertyChanged(sender, e);
        }

        /// <summary>
        /// DoFunctionAsync is the shared runner for starting and stopping both tests. It resets the
        /// item to N/A, sets the running state and executes the device method. It then copies the
        /// typed results into the matching collection, logs any error and sets the final state. For
        /// example, StartStandardTestAsync with errorCode 0 checks Pass on the fill pump item and
        /// ends in StandardTestDoneState. A non-zero code checks Fail, fills DeviceMessage and ends
        /// in StandardTestFailedState.
        /// </summary>
        private async Task DoFunctionAsync(PressureLeakageTestsState state, string test, string errorText,
            DrabeBexMethods method, PressureLeakageTestsState errorState,
            PressureLeakageTestsState endState)
        {
            DeleteResult(test);
            ActPxManTestsState = state;
            // The error is replaced by the result of whichever method branch applies.
            var error = new DrabeBexError();
            if (method == DrabeBexMethods.StartStandardPxTest)
            {
                PressureLeakageTestResultItems.Clear();
                // ExecuteMethod returns object, so the cast must match the result type that the
                // device method produces.
                var results = (DrabeBexPXFillPumpResults) await ExecuteMethod(method);
                AddTestResultItems(results.initialPressure, DrabeBexText.InitialPressure);
                AddTestResultItems(results.builtUpPressure, DrabeBexText.BuildUpPressure);
                AddTestResultItems(results.finalPressure, DrabeBexText.FinalPressure);
                AddTestResultItems(results.pressureLeakage, DrabeBexText.PressureLeakage);
                AddTestResultItems(results.rebuiltPressure, DrabeBexText.RebuildPressure);
                AddTestResultItems(results.releasedPressure_sampleValve1, DrabeBexText.ReleasedPressureSampleValveOne);
                AddTestResultItems(results.releasedPressure_sampleValve2, DrabeBexText.ReleasedPressureSampleValveTwo);

                error = results.error;
            }

            if (method == DrabeBexMethods.StartExtendedPxTest)
            {
                PressureLeakageExtendedPxTestResultItems.Clear();
                var results = (DrabeBexPXPressureLeakageResults) await ExecuteMethod(method);
                AddExtendedPxTestResultItems(results.initialPressure, DrabeBexText.InitialPressure);
                AddExtendedPxTestResultItems(results.builtUpPressure, DrabeBexText.BuildUpPressure);
                AddExtendedPxTestResultItems(results.finalPressure, DrabeBexText.FinalPressure);
                AddExtendedPxTestResultItems(results.pressureLeakage, DrabeBexText.PressureLeakage);
                AddExtendedPxTestResultItems(results.releasedPressure, DrabeBexText.ReleasedPressure);
                error = results.error;
            }

            // The stop methods return only an error and add no result rows.
            if (method == DrabeBexMethods.StopExtendedPxTest || method == DrabeBexMethods.StopStandardPxTest)
            {
                var drabeBexError = (DrabeBexError) await ExecuteMethod(method);
                error = drabeBexError;
            }

            // AddToErrorList ignores a zero code, so a successful call adds nothing here.
            AddToErrorList(errorText, error);
            if (error.errorCode != 0)
            {
                DeviceMessage = error.errorMessage + " " + error.errorDetail;
                SetResult(ExecutorResult.Failed, test);
                ActPxManTestsState = errorState;
            }
            else
            {
                // For stop calls the state is still the Stopped state set at the start, so a
                // successful stop leaves the item at N/A instead of marking it passed.
                if (ActPxManTestsState != PressureLeakageTestsState.ExtendedTestStoppedState &&
                    ActPxManTestsState != PressureLeakageTestsState.StandardTestStoppedState)
                {
                    SetResult(ExecutorResult.Passed, test);
                }

                ActPxManTestsState = endState;
            }
        }

        /// <summary>
        /// Copies one device measurement and its limits into a row of the standard test table; the
        /// extended test's rows are built the same way below.
        /// </summary>
        private void AddTestResultItems(SingleTestResult result, string resultText)
        {
            PressureLeakageTestResultItems.Add(new PressureLeakageTestResultItem
            {
                itemName = resultText,
                value = result.value,
                minLimit = result.minLimit,
                maxLimit = result.maxLimit,
                success = result.success
            });
        }

        private void AddExtendedPxTestResultItems(SingleTestResult result, string resultText)
        {
            PressureLeakageExtendedPxTestResultItems.Add(new PressureLeakageTestResultItem
            {
                itemName = resultText,
                value = result.value,
                minLimit = result.minLimit,
                maxLimit = result.maxLimit,
                success = result.success
            });
        }

        /// <summary>
        /// The test name is passed both as checklist identifier and as the error list label.
        /// </summary>
        public async Task StartStandardTestAsync()
        {
            await DoFunctionAsync(PressureLeakageTestsState.StandardTestRunningState, FilPumpText, FilPumpText,
                DrabeBexMethods.StartStandardPxTest, PressureLeakageTestsState.StandardTestFailedState,
                PressureLeakageTestsState.StandardTestDoneState);
        }

        public async Task StartExtendedTestAsync()
        {
            await DoFunctionAsync(PressureLeakageTestsState.ExtendedTestRunningState, PressureLeakageText,
                PressureLeakageText,
                DrabeBexMethods.StartExtendedPxTest, PressureLeakageTestsState.ExtendedTestFailedState,
                PressureLeakageTestsState.ExtendedTestDoneState);
        }

        /// <summary>
        /// For a stop, the running and end states are both the Stopped state, and a device error
        /// moves it to the Failed state instead.
        /// </summary>
        public async Task StopStandardTestAsyncAsync()
        {
            await DoFunctionAsync(PressureLeakageTestsState.StandardTestStoppedState, FilPumpText, FilPumpText,
                DrabeBexMethods.StopStandardPxTest, PressureLeakageTestsState.StandardTestFailedState,
                PressureLeakageTestsState.StandardTestStoppedState);
        }

        public async Task StopExtendedTestAsyncAsync()
        {
            await DoFunctionAsync(PressureLeakageTestsState.ExtendedTestStoppedState, PressureLeakageText,
                PressureLeakageText,
                DrabeBexMethods.StopExtendedPxTest, PressureLeakageTestsState.ExtendedTestFailedState,
                PressureLeakageTestsState.ExtendedTestStoppedState);
        }

        public async Task ResetMechanicsAsync()
        {
            try
            {
                // ResetMechanicsState collapses the grid while the reset runs. If ExecuteMethod
                // throws, the catch leaves the state at ResetMechanicsState.
                ActPxManTestsState = PressureLeakageTestsState.ResetMechanicsState;
                var funcText = DrabeBexText.ResetMechanics;
                var error = (DrabeBexError) await ExecuteMethod(DrabeBexMethods.ResetMechanics);
                // A reset error is logged but does not block the return to ReadyState.
                AddToErrorList(funcText, error);
                ActPxManTestsState = PressureLeakageTestsState.ReadyState;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each call creates a new communication and executor and runs them on the thread pool
        /// under the activity's CancellationTokenSource. If that token is cancelled before the task
        /// starts, Task.Run cancels it.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            return await Task.Run(async () =>
                await new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod,
                    CancellationTokenSource).Execute(0), CancellationTokenSource.Token);
        }

        /// <summary>
        /// Only the option whose RelatedResult equals the given result stays checked. For example,
        /// Failed checks Fail and unchecks Pass and N/A.
        /// </summary>
        private void SetResult(ExecutorResult result, string testIdentifier)
        {
            foreach (var checklistItem in Checklist)
            {
                if (checklistItem.Identifier == testIdentifier)
                {
                    foreach (var option in checklistItem.Options)
                    {
                        option.IsChecked = option.RelatedResult == result;
                    }
                }
            }
        }

        /// <summary>
        /// Options are matched by name against Text.NA, so only the N/A option remains checked.
        /// </summary>
        private void DeleteResult(string testIdentifier)
        {
            foreach (var checklistItem in Checklist)
            {
                if (checklistItem.Identifier == testIdentifier)
                {
                    foreach (var option in checklistItem.Options)
                    {
                        option.IsChecked = option.Name == Text.NA;
                    }
                }
            }
        }

        /// <summary>
        /// Thread that retrieves data from the HW.
        /// </summary>
        /// <param name="milliseconds">Time difference between the retrieval of data.</param>
        /// <param name="token">Cancellation Token.</param>
        private void BackgroundWorker(int milliseconds, CancellationToken token)
        {
            // The context is captured on the calling thread so that ErrorList, which the UI binds
            // to, can be changed on that thread from the worker.
            var uiContext = SynchronizationContext.Current;
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        // The device is only queried while a test is running; in every other state
                        // the loop just waits.
                        if (ActPxManTestsState == PressureLeakageTestsState.StandardTestRunningState ||
                            ActPxManTestsState == PressureLeakageTestsState.ExtendedTestRunningState)
                        {
                            actErrorState = await _drabeBexCommunication.GetLastError(CancellationTokenSource.Token);
                            if (actErrorState.errorCode != 0)
                            {
                                // The first branch sets StandardTestFailedState, so the second
                                // check fails in the same pass and at most one test is marked
                                // failed per poll.
                                if (ActPxManTestsState == PressureLeakageTestsState.StandardTestRunningState)
                                {
                                    // Send blocks until the entry is added, so the error is listed
                                    // before the result and state change.
                                    uiContext.Send(x =>
                                    {
                                        AddToErrorList(FilPumpText, actErrorState);
                                    }, null);

                                    SetResult(ExecutorResult.Failed, FilPumpText);
                                    DeviceMessage = actErrorState.errorMessage + " " + actErrorState.errorDetail;
                                    ActPxManTestsState = PressureLeakageTestsState.StandardTestFailedState;
                                }

                                if (ActPxManTestsState == PressureLeakageTestsState.ExtendedTestRunningState)
                                {
                                    uiContext.Send(x =>
                                    {
                                        AddToErrorList(PressureLeakageText, actErrorState);
                                    }, null);

                                    SetResult(ExecutorResult.Failed, PressureLeakageText);
                                    DeviceMessage = actErrorState.errorMessage + " " + actErrorState.errorDetail;
                                    ActPxManTestsState = PressureLeakageTestsState.ExtendedTestFailedState;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // The delay lies outside the try, so cancelling the token throws here and ends
                    // the loop.
                    await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), token);
                }
            }, token);
        }

        private void AddToErrorList(string test, jalraRio.DrabeBexError error)
        {
            // Errors with a zero code are ignored, so callers can pass every returned error
            // unconditionally.
            if (error.errorCode == 0)
            {
                return;
            }

            ErrorData = new DrabeBexTestError();

            ErrorData.ItemText1 = test;
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText2 = error.errorCode.ToString();
            // An empty text becomes "-" in the record; for example, an errorSource of "" is stored
            // as "-".
            ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
            ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
            ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
            ErrorList.Add(ErrorData);
        }

        /// <summary>
        /// The record is built in a fixed order: the software version, the checklist results, and
        /// single values only for a test with rows. Remarks and device errors follow, and the
        /// record is then appended, finished and entered in the customer report.
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);
            var result = new FormattedResult();

            result.AppendTableRow(new TableRow()
                                  {
                                      Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion }
                                  });

            result.AppendTitle(new Title() { Key = "Base:Results" });
            AppendChecklistTable(result);

            if (PressureLeakageExtendedPxTestResultItems.Count > 0 || PressureLeakageTestResultItems.Count > 0)
            {
                result.AppendTitle(new Title() { Key = "DrabeBex:SingleValues" });
                if (PressureLeakageTestResultItems.Count > 0)
                {
                    result.AppendTitle(new Title() { Key = "DrabeBex:FillPumpTest" });
                    result.AppendTableHeader(new TableHeaderFixedEqualWidth()
                                             {
                                                 Keys = new[] { "DrabeBex:Name", "DrabeBex:Value", "DrabeBex:MinLimit", "DrabeBex:MaxLimit", "DrabeBex:Passed" }
                                             });
                    foreach (var item in PressureLeakageTestResultItems)
                    {
                        result.AppendTableRow(new TableRow()
                                              {
                                                  Values = new[] { item.itemName, item.value.ToString(CultureInfo.InvariantCulture), item.minLimit.ToString(CultureInfo.InvariantCulture), item.maxLimit.ToString(CultureInfo.InvariantCulture), item.success.ToString() }
                                              });
                    }
                }

                if (PressureLeakageExtendedPxTestResultItems.Count > 0)
                {
                    result.AppendTitle(new Title() { Key = "DrabeBex:PressureLeakageTest" });
                    result.AppendTableHeader(new TableHeaderFixedEqualWidth()
                                             {
                                                 Keys = new[] { "DrabeBex:Name", "DrabeBex:Value", "DrabeBex:MinLimit", "DrabeBex:MaxLimit", "DrabeBex:Passed" }
                                             });
                    foreach (var item in PressureLeakageExtendedPxTestResultItems)
                    {
                        result.AppendTableRow(new TableRow()
                                              {
                                                  Values = new[] { item.itemName, item.value.ToString(CultureInfo.InvariantCulture), item.minLimit.ToString(CultureInfo.InvariantCulture), item.maxLimit.ToString(CultureInfo.InvariantCulture), item.success.ToString() }
                                              });
                    }
                }
            }

            AppendRemarks(result);

            // Each error row prefixes the code, message, source and detail with their localized
            // labels.
            if (ErrorList.Count > 0)
            {
                result.AppendTitle(new Title() { Key = "DrabeBex:DeviceErrorStatus" });
                try
                {
                    foreach (var item in ErrorList)
                    {
                        result.AppendTableRow(new TableRow()
                                              {
                                                  Values = new[] { item.ItemText1, DrabeBexText.Code + ": " + item.ItemText2, DrabeBexText.Message + ": " + item.ItemText3, DrabeBexText.Source + ": " + item.ItemText4, DrabeBexText.Detail + ": " + item.ItemText5 }
                                              });
                    }
                }
                catch (Exception)
                {
                }
            }

            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);
            CreateCustomerReportEntry();
        }
    }
}
