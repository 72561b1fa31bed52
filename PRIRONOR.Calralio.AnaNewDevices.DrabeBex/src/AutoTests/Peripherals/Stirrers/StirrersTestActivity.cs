/*
 * Runs the stirrer output tests on the instrument and reports each one as a checklist item, an
 * error entry and three voltage rows. OnInitializeAsync reads the function-board count and
 * instrument info, and OnReset sizes the checklist from that count. A Start method moves the state
 * to the stirrer's started state; Proceed then runs that stirrer's device method and moves the
 * state through Running to Ready or Failed. Every state change is raised as PropertyChanged.
 * Device calls go through SynchronousExecutor on a worker thread, sharing the base
 * CancellationTokenSource, and CreateRecord writes the checklist, errors and the last run's
 * voltages.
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

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Stirrers
{
    /// <summary>
    /// Tests the stirrer outputs with the service test box: a Start method arms the test of one
    /// stirrer (the technician connects the box), Proceed runs it and shows the measured voltages
    /// at 0, 50 and 100 % against the tolerances. Stirrers 1 and 2 are always present; each
    /// function board adds two.
    /// </summary>
    public class StirrersTestActivity : DrabeBexChecklistBaseActivity
    {
        /// <summary>
        /// Indexed by stirrer number minus one; for example, stirrer 3 uses RunStirrer3Test.
        /// </summary>
        private static readonly DrabeBexMethods[] TestMethods =
        {
            DrabeBexMethods.RunStirrer1Test, DrabeBexMethods.RunStirrer2Test, DrabeBexMethods.RunStirrer3Test,
            DrabeBexMethods.RunStirrer4Test, DrabeBexMethods.RunStirrer5Test, DrabeBexMethods.RunStirrer6Test
        };

        private readonly ICore _core;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Built by OnReset with one item per stirrer; SetResult finds items by their identifier.
        /// </summary>
        private ChecklistItem[] _items;
        private DrabeBexInstrumentInfo _instrumentInfo;
        private StirrersTestState _actStirrersTestState = StirrersTestState.ReadyState;
        private string _deviceMessage;
        /// <summary>
        /// Number of function boards reported by the instrument; OnReset derives the stirrer count
        /// from it.
        /// </summary>
        private uint _functionOptionCounter;

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();
        public ObservableCollection<StirrerTestResult> StirrerTestResults = new ObservableCollection<StirrerTestResult>();

        public StirrersTestActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.Ready, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        public override string Name => DrabeBexText.StirrerTestTitle;

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreatePassFailNaOptions();

        public override IEnumerable<IChecklistItem> Checklist => _items;

        public StirrersTestState ActStirrersTestState
        {
            get => _actStirrersTestState;
            private set
            {
                _actStirrersTestState = value;
                RaisePropertyChanged(nameof(ActStirrersTestState));
            }
        }

        public string DeviceMessage
        {
            get => _deviceMessage;
            private set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        public uint FunctionOptionCounter
        {
            get => _functionOptionCounter;
            private set
            {
                _functionOptionCounter = value;
                RaisePropertyChanged(nameof(FunctionOptionCounter));
            }
        }

        protected override void OnReset()
        {
            // Two stirrers plus two per function board. With a counter of 2 the count is 6, and
            // items Stirrer1Test to Stirrer6Test are built. These identifiers must match the ones
            // passed to SetResult. If the counter is still 0, only two items exist.
            var count = 2 + 2 * (int)FunctionOptionCounter;
            _items = Enumerable.Range(1, count)
                .Select(n => new ChecklistItem(string.Empty, $"Stirrer{n}Test", $"DrabeBex:Stirrer{n}TestResultReturnedFromInstrument", CreatePassFailNaOptions()))
                .ToArray();
            base.OnReset();
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The board count is read before the base initialization runs. It uses the activity's
            // CancellationTokenSource token, while the instrument info call below uses the
            // cancellationToken parameter.
            FunctionOptionCounter = await _drabeBexCommunication.GetFunctionBoardCounterAsync(CancellationTokenSource.Token);
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation fails with ConnectionRequiredException, before the base activation runs,
            // when the core is not connected.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            await base.OnActivateAsync(cancellationToken);
        }

        protected override async Task OnCancelAsync()
        {
            // The reset runs first and completes before the base cancellation.
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        /// <summary>
        /// In a Started state the armed stirrer is tested; in any other state the activity
        /// finishes.
        /// </summary>
        public async Task Proceed()
        {
            // Treats the state's integer value plus one as the stirrer number, so the six Started
            // states must be the lowest enum values, in stirrer order, starting at 0. For example,
            // Stirrer3TestStartedState gives stirrer 3.
            if (ActStirrersTestState <= StirrersTestState.Stirrer6TestStartedState)
            {
                await RunStirrerTestAsync((int)ActStirrersTestState + 1);
                return;
            }
            // Every other state, including the failed and running ones, marks the activity ready
            // to finish and then finishes it.
            State = ChecklistActivityState.ReadyToFinish;
            await Finish();
        }

        public Task StartStirrer1TestAsync() => StartStirrerTestAsync(1);
        public Task StartStirrer2TestAsync() => StartStirrerTestAsync(2);
        public Task StartStirrer3TestAsync() => StartStirrerTestAsync(3);
        public Task StartStirrer4TestAsync() => StartStirrerTestAsync(4);
        public Task StartStirrer5TestAsync() => StartStirrerTestAsync(5);
        public Task StartStirrer6TestAsync() => StartStirrerTestAsync(6);

        /// <summary>
        /// Resets the stirrer's item to N/A and arms its test; the test runs on the next Proceed.
        /// </summary>
        private Task StartStirrerTestAsync(int stirrer)
        {
            SetResult(ExecutorResult.Skipped, $"Stirrer{stirrer}Test");
            // Enum arithmetic: stirrer 4 gives Stirrer1TestStartedState + 3, which is
            // Stirrer4TestStartedState. Proceed does the reverse mapping.
            ActStirrersTestState = StirrersTestState.Stirrer1TestStartedState + (stirrer - 1);
            // Nothing is awaited, so a completed task is returned to fit the Task-returning
            // signature.
            return Task.FromResult(0);
        }

        private async Task RunStirrerTestAsync(int stirrer)
        {
            // The running state is raised before the device call. Clearing the table leaves only
            // this run's rows, which is also all that CreateRecord writes.
            ActStirrersTestState = StirrersTestState.StirrerTestRunningState;
            StirrerTestResults.Clear();
            // The executor result is cast to DrabeBexStirrerResults, the result type this code
            // expects from the stirrer methods.
            var result = (DrabeBexStirrerResults)await ExecuteMethod(TestMethods[stirrer - 1]);
            await ExecuteMethod(DrabeBexMethods.Beep);
            // The error is filed under the stirrer text followed by a space and the stirrer
            // number.
            DrabeBexTestError.AddTo(ErrorList, string.Format("{0} {1}", DrabeBexText.Stirrer, stirrer), result.error);
            // An errorCode of 0 checks the Passed option; any other code checks the Failed option.
            SetResult(result.error.errorCode == 0 ? ExecutorResult.Passed : ExecutorResult.Failed, $"Stirrer{stirrer}Test");

            // Tolerances are fetched from the instrument on every run. The three rows are added in
            // the order 0, 50, 100 %.
            var tol = await _drabeBexCommunication.GetTolerances(CancellationTokenSource.Token);
            AddStirrerTestResult(DrabeBexText.Zero, result.voltage0, tol.stirrer0_min, tol.stirrer0_max, result.voltage0_success);
            AddStirrerTestResult(DrabeBexText.Fifty, result.voltage50, tol.stirrer50_min, tol.stirrer50_max, result.voltage50_success);
            AddStirrerTestResult(DrabeBexText.Hundred, result.voltage100, tol.stirrer100_min, tol.stirrer100_max, result.voltage100_success);

            if (result.error.errorCode == 0)
            {
                ActStirrersTestState = StirrersTestState.ReadyState;
            }
            else
            {
                // DeviceMessage is set before the failed state, so the message is already in place
                // when the failed state is raised.
                DeviceMessage = result.error.errorMessage + " " + result.error.errorDetail;
                ActStirrersTestState = StirrersTestState.StirrerTestFailedState;
            }
        }

        /// <summary>
        /// Readings and tolerances come in mV and are shown in V with one decimal.
        /// </summary>
        private void AddStirrerTestResult(string setPoint, int voltage, int minimum, int maximum, bool success)
        {
            // Values are multiplied by 0.001 and formatted with one decimal in the current
            // culture. For example, 12345 mV gives 12.3, and a tolerance of 11000 to 13000 gives
            // 11.0 ... 13.0 followed by the volt unit.
            StirrerTestResults.Add(new StirrerTestResult
            {
                ParameterDescription = string.Format(DrabeBexText.VoltageAtChannel, DrabeBexText.Stirrer, setPoint),
                ValueString = string.Format("{0:0.0}", voltage * 0.001) + " " + DrabeBexText.VoltUnit,
                ToleranceCriterionString = string.Format("{0:0.0}", minimum * 0.001) + " ... " + string.Format("{0:0.0}", maximum * 0.001) + " " + DrabeBexText.VoltUnit,
                PastFailedStatus = success
            });
        }

        /// <summary>
        /// Exceptions are swallowed so that cancelling goes on when the instrument cannot be
        /// reached.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActStirrersTestState = StirrersTestState.ResetMechanicsState;
                DrabeBexTestError.AddTo(ErrorList, DrabeBexText.ResetMechanics, (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics));
                ActStirrersTestState = StirrersTestState.ReadyState;
            }
            catch (Exception)
            {
            }
        }

        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            // Task.Run puts the executor on a thread-pool thread, and the executor receives the
            // same source. Cancelling the shared CancellationTokenSource before the task starts
            // cancels it.
            return await Task.Run(async () => await new SynchronousExecutor(_drabeBexCommunication, drabeBexMethod, CancellationTokenSource).Execute(), CancellationTokenSource.Token);
        }

        private void SetResult(ExecutorResult result, string testIdentifier)
        {
            // For every item with that identifier, only options whose RelatedResult equals result
            // end up checked; all others are cleared. An identifier with no item changes nothing.
            foreach (var option in _items.Where(item => item.Identifier == testIdentifier).SelectMany(item => item.Options))
            {
                option.IsChecked = option.RelatedResult == result;
            }
        }


        protected override void CreateRecord()
        {
            // The record holds, in order: the software version row, the results title, the
            // checklist, remarks, errors and the raw voltage rows.
            _recordService.StartRecord(GetType().FullName);
            var formattedResult = new FormattedResult();
            formattedResult.AppendTableRow(new TableRow { Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });
            formattedResult.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(formattedResult);
            AppendRemarks(formattedResult);
            DrabeBexTestError.AppendTo(formattedResult, ErrorList);
            formattedResult.AppendTitle(new Title { Key = "DrabeBex:RawData" });
            foreach (var elem in StirrerTestResults)
            {
                // Each row prefixes its four values with their labels; the pass status is written
                // as bool text, True or False.
                formattedResult.AppendTableRow(new TableRow
                {
                    Values = new[] { DrabeBexText.Parameter + ": " + elem.ParameterDescription, DrabeBexText.MeasuredValue + ": " + elem.ValueString, DrabeBexText.CriterionTolerance + ": " + elem.ToleranceCriterionString, DrabeBexText.Passed + ": " + elem.PastFailedStatus }
                });
            }
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);
            CreateCustomerReportEntry();
        }
    }
}
