/*
 * Runs a checklist activity of four device tests on the instrument: barcode outer and inner, and
 * smart-sample outer and inner. A test runs in two steps. A Start...Async method resets that
 * test's checklist answer to NA and sets its Started state, then Proceed reads that state and
 * calls DoTestAsync. DoTestAsync runs the device method on a background task, logs a nonzero error
 * code to ErrorList, ticks Pass or Fail, and moves the state to ReadyState or to the test's failed
 * state. Mechanics are reset on activation, on cancel and before finishing, and CreateRecord
 * writes the version, checklist, remarks and logged errors into the record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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

// ReSharper disable VirtualMemberCallInConstructor - uitgeschakeld om overgenomen DSM code te kunnen gebruiken

// ReSharper disable AsyncConverter.AsyncMethodNamingHighlighting

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId
{
    public class BarcodeRfIdTestActivity : DrabeBexChecklistBaseActivity
    {


        /// <summary>
        /// Checked for a connection in OnActivateAsync, and used to build a new
        /// DrabeBexCommunication for every method ExecuteMethod runs.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// Holds the last error entry built by AddToErrorList; a new instance is created for each
        /// nonzero error before it is added to ErrorList.
        /// </summary>
        private IDrabeBexTestError ErrorData;
        /// <summary>
        /// Rebuilt by OnReset and exposed through Checklist, which SetResult and DeleteResult
        /// search by identifier.
        /// </summary>
        private ChecklistItem[] _items;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Filled by OnInitializeAsync and read by CreateRecord for the software version row.
        /// </summary>
        private DrabeBexInstrumentInfo _instrumentInfo;

        /// <summary>
        /// Used here only to read instrument info; device methods go through the communication
        /// built from _core instead.
        /// </summary>
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private string _deviceMessage;
        private int _actProgressValue;
        /// <summary>
        /// Each get builds a new option array through CreateOptions.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();
        public override string Name => DrabeBexText.OptionsTestsTitle;
        public override IEnumerable<IChecklistItem> Checklist => _items;
        /// <summary>
        /// Pass maps to Ok, Fail to Failed and NA to Na, with NA checked at the start. OnReset
        /// calls this once per item, so no two items share option objects, and checking an option
        /// in one item leaves the other items unchanged.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new ChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Ok
                },
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Failed
                },
                new ChecklistItemOption
                {
                    Name = Text.NA,
                    RelatedResult = ExecutorResult.Na,
                    IsChecked = true
                }
            };
        }

        /// <summary>
        /// Set by DoTestAsync on a failed test to the error message and detail joined by a space;
        /// the change event lets bound controls update.
        /// </summary>
        public string DeviceMessage
        {
            get { return _deviceMessage; }
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged("DeviceMessage");
            }
        }

        /// <summary>
        /// Drives the dispatch in Proceed and is the value the grid converters turn into enabled
        /// and visible flags.
        /// </summary>
        private BarcodeRfIdTestState _actBarcodeRfIdTestState = BarcodeRfIdTestState.ReadyState;
        public BarcodeRfIdTestState ActBarcodeRfIdTestState
        {
            get
            {
                return _actBarcodeRfIdTestState;
            }

            set
            {
                _actBarcodeRfIdTestState = value;
                RaisePropertyChanged("ActBarcodeRfIdTestState");
            }
        }

        public int ActProgressValue
        {
            get { return _actProgressValue; }
            set
            {
                _actProgressValue = value;
                RaisePropertyChanged("ActProgressValue");
            }
        }

        /// <summary>
        /// ErrorList is filled by AddToErrorList and read by CreateRecord when it builds the error
        /// section.
        /// </summary>
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

        /// <summary>
        /// Second step of a test: for example, after StartBarcodeInnerTestAsync the state is
        /// BarcodeInnerTestStartedState, so this runs the barcode inner test. Any other state,
        /// including ReadyState, a running state or a failed state, takes the final branch and ends
        /// the activity.
        /// </summary>
        public async Task Proceed()
        {
            if (ActBarcodeRfIdTestState == BarcodeRfIdTestState.BarcodeInnerTestStartedState)
            {
                await RunBarcodeTestInnerTestBAsync();
            }
            else if (ActBarcodeRfIdTestState == BarcodeRfIdTestState.BarcodeOuterTestStartedState)
            {
                await RunBarcodeTestOuterTestBAsync();
            }
            else if (ActBarcodeRfIdTestState == BarcodeRfIdTestState.SmartSampleInnerTestStartedState)
            {
                await RunSmartSampleTestInnerTestAsync();
            }
            else if (ActBarcodeRfIdTestState == BarcodeRfIdTestState.SmartSampleOuterTestStartedState)
            {
                await RunSmartSampleTestOuterTestAsync();
            }
            else
            {

                // The reset is awaited before the state becomes ReadyToFinish, so any reset error
                // is already in ErrorList when Finish runs.
                await ResetMechanicsAsync();
                State = ChecklistActivityState.ReadyToFinish;
                await Finish();
            }
        }

        /// <summary>
        /// The running state is set before the awaited device call, so bound controls show the test
        /// as busy while it runs. An error code of 0 counts as a pass. For example, code 5 adds a
        /// row to ErrorList, ticks Fail, puts the message and detail into DeviceMessage and sets
        /// errorState.
        /// </summary>
        private async Task DoTestAsync(BarcodeRfIdTestState state, string test, string errorText, DrabeBexMethods method, BarcodeRfIdTestState errorState)
        {
            ActBarcodeRfIdTestState = state;

            // The cast assumes every test method returns DrabeBexDataOptionResults.
            jalraRio.DrabeBexError drabeBexError = ((DrabeBexDataOptionResults)await ExecuteMethod(method)).error;
            // AddToErrorList skips code 0 by itself, so it can be called on every result.
            AddToErrorList(errorText, drabeBexError);
            SetResult(drabeBexError.errorCode.Equals(0) ? ExecutorResult.Ok : ExecutorResult.Failed, test);
            if (drabeBexError.errorCode.Equals(0))
            {
                ActBarcodeRfIdTestState = BarcodeRfIdTestState.ReadyState;
            }
            else
            {
                DeviceMessage = drabeBexError.errorMessage + " " + drabeBexError.errorDetail;
                ActBarcodeRfIdTestState = errorState;
            }
        }
        /// <summary>
        /// Each of the four Run wrappers passes its running state, a checklist identifier that must
        /// match one created in OnReset, its error-list label, its device method and its failed
        /// state.
        /// </summary>
        private async Task RunSmartSampleTestOuterTestAsync()
        {
            await DoTestAsync(BarcodeRfIdTestState.SmartSampleOuterTestRunningState, "SmartSampleOuterTest", DrabeBexText.SmartSampleTestOuter, DrabeBexMethods.RunSmartSampleOuterTest, BarcodeRfIdTestState.SmartSampleOuterTestFailedState);
        }

        private async Task RunSmartSampleTestInnerTestAsync()
        {
            await DoTestAsync(BarcodeRfIdTestState.SmartSampleInnerTestRunningState, "SmartSampleInnerTest", DrabeBexText.SmartSampleTestInner, DrabeBexMethods.RunSmartSampleInnerTest, BarcodeRfIdTestState.SmartSampleInnerTestFailedState);
        }

        private async Task RunBarcodeTestOuterTestBAsync()
        {
            await DoTestAsync(BarcodeRfIdTestState.BarcodeOuterTestRunningState, "BarcodeOuterTest", DrabeBexText.BarcodeTestOuter, DrabeBexMethods.RunBarcodeOuterTest, BarcodeRfIdTestState.BarcodeOuterTestFailedState);
        }

        private async Task RunBarcodeTestInnerTestBAsync()
        {
            await DoTestAsync(BarcodeRfIdTestState.BarcodeInnerTestRunningState, "BarcodeInnerTest", DrabeBexText.BarcodeTestInner, DrabeBexMethods.RunBarcodeInnerTest, BarcodeRfIdTestState.BarcodeInnerTestFailedState);
        }

        /// <summary>
        /// Each Start method does not contact the device. It clears the old answer back to NA and
        /// arms the state that Proceed dispatches on. The awaited task is already complete, so the
        /// method finishes synchronously.
        /// </summary>
        public async Task StartSmartSampleInnerTestAsync()
        {
            DeleteResult("SmartSampleInnerTest");
            ActBarcodeRfIdTestState = BarcodeRfIdTestState.SmartSampleInnerTestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartSmartSampleOuterTestAsync()
        {
            DeleteResult("SmartSampleOuterTest");
            ActBarcodeRfIdTestState = BarcodeRfIdTestState.SmartSampleOuterTestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartBarcodeOuterTestAsync()
        {
            DeleteResult("BarcodeOuterTest");
            ActBarcodeRfIdTestState = BarcodeRfIdTestState.BarcodeOuterTestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartBarcodeInnerTestAsync()
        {
            DeleteResult("BarcodeInnerTest");
            ActBarcodeRfIdTestState = BarcodeRfIdTestState.BarcodeInnerTestStartedState;
            await Task.FromResult(0);
        }

        /// <summary>
        /// Sets ResetMechanicsState while the device call runs, which collapses the grid through
        /// IsGridVisibleConverter. Any exception is caught and dropped, and then the state stays at
        /// ResetMechanicsState instead of returning to ReadyState.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActBarcodeRfIdTestState = BarcodeRfIdTestState.ResetMechanicsState;

                string resetMechanics = DrabeBexText.ResetMechanics;
                // Reset returns a bare DrabeBexError, not the option-results type the tests
                // return.
                jalraRio.DrabeBexError rstMech = (jalraRio.DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);
                // Logged under the ResetMechanics label, and only when the error code is nonzero.
                AddToErrorList(resetMechanics, rstMech);
                ActBarcodeRfIdTestState = BarcodeRfIdTestState.ReadyState;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Builds a new communication and SynchronousExecutor for each call and runs Execute(0) on
        /// the thread pool. The caller casts the returned object to the type that the method
        /// produces. If the token is already cancelled, Task.Run does not start the work and the
        /// await throws.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            return await Task.Run(async () =>
            {
                return await new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod, CancellationTokenSource).Execute(0);
            }, CancellationTokenSource.Token);
        }

        /// <summary>
        /// For the item whose identifier matches, checks only the option whose RelatedResult equals
        /// result and unchecks the rest, so exactly one option is ticked when the three results
        /// differ. An unknown identifier changes nothing.
        /// </summary>
        private void SetResult(ExecutorResult result, string testIdentifier)
        {
            foreach (IChecklistItem item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (var option in item.Options)
                    {
                        option.IsChecked = option.RelatedResult == result;
                    }
                }
            }
        }

        /// <summary>
        /// Matches options by their Name instead of their RelatedResult; with the options from
        /// CreateOptions this leaves only NA checked.
        /// </summary>
        private void DeleteResult(string testIdentifier)
        {
            foreach (IChecklistItem item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (var option in item.Options)
                    {
                        option.IsChecked = option.Name == Text.NA;
                    }
                }
            }
        }
        
        /// <summary>
        /// Empty message, source or detail strings become "-", so every report column has text; for
        /// example, an empty errorSource is shown as "-".
        /// </summary>
        private void AddToErrorList(string test, jalraRio.DrabeBexError error)
        {
            if (!error.errorCode.Equals(0))
            {
                ErrorData = new DrabeBexTestError();
                ErrorData.ItemText1 = test;
                ErrorData.ItemText2 = error.errorCode.ToString();
                ErrorData.ItemText2 = error.errorCode.ToString();
                ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
                ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
                ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
                ErrorList.Add(ErrorData);
            }
        }

        /// <summary>
        /// Replaces all four items with new ones holding fresh options, so earlier Pass or Fail
        /// answers are dropped. The identifiers here are the ones that the Start and Run methods
        /// search for.
        /// </summary>
        protected override void OnReset()
        {
            var items = new List<ChecklistItem>();
            items.Add(new ChecklistItem("", "BarcodeOuterTest", "DrabeBex:BarcodeTestOuterResult", CreateOptions(), false));
            items.Add(new ChecklistItem("", "BarcodeInnerTest", "DrabeBex:BarcodeTestInnerResult", CreateOptions(), false));
            items.Add(new ChecklistItem("", "SmartSampleOuterTest", "DrabeBex:SmartSampleTestOuterResult", CreateOptions(), false));
            items.Add(new ChecklistItem("", "SmartSampleInnerTest", "DrabeBex:SmartSampleTestInnerResult", CreateOptions(), false));
            _items = items.ToArray();
            base.OnReset();
        }

        /// <summary>
        /// The base starts in the Testing state with the same record service that CreateRecord
        /// writes to.
        /// </summary>
        public BarcodeRfIdTestActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication) : base(ChecklistActivityState.Testing, recordService)
        {
            _core = core;
            _recordService = recordService;
            _drabeBexCommunication = drabeBexCommunication;
        }

        /// <summary>
        /// Mechanics are reset before the base cancel logic runs.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }

        /// <summary>
        /// Instrument info is loaded before base initialization; CreateRecord needs it later.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);

        }

        /// <summary>
        /// Activation stops with ConnectionRequiredException unless the core is connected;
        /// otherwise mechanics are reset before the base activation runs.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            await ResetMechanicsAsync(); await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Record order: software version row, results title, checklist table, remarks, and then an
        /// error status section only when ErrorList has entries. Each error row holds the test
        /// label followed by labelled code, message, source and detail values. An exception while
        /// adding rows ends the loop, but the record is still appended and finished.
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);
            var input = new FormattedResult();
            input.AppendTableRow(new TableRow { Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });

            input.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(input);
            AppendRemarks(input);
            if (ErrorList.Count > 0)
            {
                input.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
                {
                    try
                    {
                        foreach (var item in ErrorList)
                        {
                            input.AppendTableRow(new TableRow
                            {
                                Values = new[]
                                {
                                    item.ItemText1, DrabeBexText.Code + ": " +item.ItemText2, DrabeBexText.Message + ": " +item.ItemText3,
                                    DrabeBexText.Source + ": " +item.ItemText4, DrabeBexText.Detail + ": " +item.ItemText5
                                }
                            });
                        }
                    }
                    catch (Exception) { }
                }
            }
            // The part is appended before the record is finished, and the customer report entry is
            // created last.
            _recordService.AppendPart(input);
            _recordService.FinishRecord();
            CreateCustomerReportEntry();
        }
    }
}
