/*
 * Drives a five-item test checklist: it holds one TestItem per test, runs tests through
 * TerminalTest, tracks an ActivityState that the view model watches, and writes result records.
 * RunTest, Reset, Repeat and Finish each throw unless the state is ReadyToFinish or
 * TestNotSupported. RunTest switches the state to RunningTest while a test is awaited, which
 * blocks a second test from starting. Initialization fails unless the core is running. Repeat and
 * Finish both record every item's status, and Finish also derives the overall Result and raises
 * completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TerminalTest
{
    public class TerminalTestActivity : Activity.BaseActivity
    {
        private readonly TerminalTest _test;
        private readonly IRecordService _recordService;
        private readonly ICore _core;
        private ActivityState _state;

        public override string Name => MoistureAnalyzerText.TerminalTestTitle;
        public IList<TestItem> Items { get; }

        public ActivityState State
        {
            get => _state;
            set
            {
                // Equal values are skipped so PropertyChanged fires only on real changes; each
                // notification makes the view model rebuild its instruction and re-query all four
                // commands.
                if (value == _state)
                {
                    return;
                }

                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        public TerminalTestActivity(TerminalTest test, IRecordService recordService, ICore core)
        {
            // Only core is checked because OnInitializeAsync reads it; test and recordService are
            // stored as given.
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            _test = test;
            _recordService = recordService;
            _core = core;
            // The order matters: FinishRecord reads Items by index 0 to 4 and labels them touch
            // adjustment, buzzer, screen, backlight and mass storage, so reordering or inserting
            // items would mislabel the record.
            List<TestItem> items = new List<TestItem>();
            items.Add(new TestItem(MoistureAnalyzerText.TouchAdjustment, TestType.TouchAdjustment));
            items.Add(new TestItem(MoistureAnalyzerText.BuzzerTest, TestType.BuzzerTest));
            items.Add(new TestItem(MoistureAnalyzerText.ScreenTest, TestType.ScreenTest));
            items.Add(new TestItem(MoistureAnalyzerText.BacklightTest, TestType.BacklightTest));
            items.Add(new TestItem(MoistureAnalyzerText.MassStorageDevice, TestType.MassStorageDevice));
            Items = items;
        }

        protected override Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Initialization stops with ConnectionRequiredException before base initialization if
            // the core is not running.
            if (_core.CoreState != CoreState.Running)
            {
                throw new ConnectionRequiredException();
            }

            return base.OnInitializeAsync(cancellationToken);
        }

        public void Reset()
        {
            // Reset only clears statuses back to NotRun and writes no record, unlike Repeat.
            if (State != ActivityState.ReadyToFinish && State != ActivityState.TestNotSupported)
            {
                throw new InvalidOperationException();
            }

            foreach (TestItem item in Items)
            {
                item.Status = ItemStatus.NotRun;
            }
        }

        public void Repeat()
        {
            if (State != ActivityState.ReadyToFinish && State != ActivityState.TestNotSupported)
            {
                throw new InvalidOperationException();
            }

            // The current results are recorded before the statuses are cleared, so the finished
            // round is kept. StartRecord must come first because FinishRecord appends to and
            // closes the open record.
            _recordService.StartRecord(GetType().FullName);
            FinishRecord();

            foreach (TestItem item in Items)
            {
                item.Status = ItemStatus.NotRun;
            }
        }

        public void Finish()
        {
            if (State != ActivityState.ReadyToFinish && State != ActivityState.TestNotSupported)
            {
                throw new InvalidOperationException();
            }

            // Fail outranks NotRun: with Pass, NotRun, Fail, Pass, Pass the result is Failed; with
            // four Pass and one NotRun it is Incomplete; only five Pass give Passed.
            if (Items.Any(item => item.Status == ItemStatus.Fail))
            {
                Result = ExecutorResult.Failed;
            }
            else if (Items.Any(item => item.Status == ItemStatus.NotRun))
            {
                Result = ExecutorResult.Incomplete;
            }
            else
            {
                Result = ExecutorResult.Passed;
            }

            // The record is written after Result is set and before completion is raised.
            _recordService.StartRecord(GetType().FullName);
            FinishRecord();
            RaiseCompleted();
        }

        /// <summary>
        /// True once any item has a status other than NotRun; Reset and Repeat bring it back to
        /// false.
        /// </summary>
        public override bool HasUnsavedData => Items.Any(i => i.Status != ItemStatus.NotRun);

        public async Task RunTest(TestItem item)
        {
            if (State != ActivityState.ReadyToFinish && State != ActivityState.TestNotSupported)
            {
                throw new InvalidOperationException();
            }

            // The state changes before the first await, so the guard above and the view model's
            // CanExecute checks both reject another start while this test runs.
            State = ActivityState.RunningTest;

            try
            {

                switch (item.Type)
                {
                    case TestType.BacklightTest:
                        await _test.RunBacklightTestAsync(CancellationTokenSource.Token);
                        break;
                    case TestType.ScreenTest:
                        await _test.RunScreenTestAsync(CancellationTokenSource.Token);
                        break;
                    case TestType.BuzzerTest:
                        await _test.RunBuzzerTestAsync(CancellationTokenSource.Token);
                        break;
                    case TestType.MassStorageDevice:
                        await _test.RunMassStorageDeviceAsync(CancellationTokenSource.Token);
                        break;
                    case TestType.TouchAdjustment:
                        await _test.RunTouchAdjustmentAsync(CancellationTokenSource.Token);
                        break;
                    default:
                        // This exception is caught by the general handler below, so an unknown
                        // type marks the item Fail and is rethrown.
                        throw new ArgumentOutOfRangeException();
                }

                item.Status = ItemStatus.Pass;
            }
            catch (Sics.SyntaxErrorException)
            {
                // A syntax error leaves the item NotRun and sets TestNotSupported, returning early
                // so the final ReadyToFinish is skipped. The guards still accept TestNotSupported,
                // so other tests and Finish remain available.
                item.Status = ItemStatus.NotRun;
                State = ActivityState.TestNotSupported;
                return;
            }
            catch (Sics.CommandFailedException f)
            {
                // When the second response field equals "1" the item counts as not run; any other
                // value marks it Fail. Either way execution continues to the ReadyToFinish
                // assignment at the end.
                if (f.Response.Data[1] == "1")
                {
                    item.Status = ItemStatus.NotRun;
                }
                else
                {
                    item.Status = ItemStatus.Fail;
                }
            }
            catch (Connector.ConnectorException)
            {
                // A connection failure leaves the item NotRun, restores ReadyToFinish and rethrows
                // so the view model can publish a ConnectionRequiredEvent.
                item.Status = ItemStatus.NotRun;
                State = ActivityState.ReadyToFinish;
                throw;
            }
            catch (Exception)
            {
                // Any other failure marks the item Fail before rethrowing, so the state is never
                // left at RunningTest.
                item.Status = ItemStatus.Fail;
                State = ActivityState.ReadyToFinish;
                throw;
            }

            State = ActivityState.ReadyToFinish;
        }

        private void FinishRecord()
        {
            // Builds a titled result with one fixed-width parameter per item and appends it to the
            // record the caller has already started, then closes that record.
            FormattedResult result = new FormattedResult();
            result.AppendTitle(new Title
            {
                Key = "Base:Results"
            });
            result.AppendParameter(new ParameterWithFixedWidth
            {
                Key = "MoistureAnalyzer:TouchAdjustment",
                Value = ItemStatusToString(Items[0].Status)
            });
            result.AppendParameter(new ParameterWithFixedWidth
            {
                Key = "MoistureAnalyzer:BuzzerTest",
                Value = ItemStatusToString(Items[1].Status)
            });
            result.AppendParameter(new ParameterWithFixedWidth
            {
                Key = "MoistureAnalyzer:ScreenTest",
                Value = ItemStatusToString(Items[2].Status)
            });
            result.AppendParameter(new ParameterWithFixedWidth
            {
                Key = "MoistureAnalyzer:BacklightTest",
                Value = ItemStatusToString(Items[3].Status)
            });
            result.AppendParameter(new ParameterWithFixedWidth
            {
                Key = "MoistureAnalyzer:MassStorageDevice",
                Value = ItemStatusToString(Items[4].Status)
            });
            _recordService.AppendPart(result);
            _recordService.FinishRecord();
        }

        /// <summary>
        /// Maps a status to localized text, with NotRun shown as the NA text; any value outside the
        /// three cases throws.
        /// </summary>
        private string ItemStatusToString(ItemStatus itemStatus)
        {
            switch (itemStatus)
            {
                case ItemStatus.Pass:
                    return PRIRONOR.Calralio.Balance.Properties.Text.ChecklistResultPass;
                case ItemStatus.Fail:
                    return PRIRONOR.Calralio.Balance.Properties.Text.ChecklistResultFail;
                case ItemStatus.NotRun:
                    return PRIRONOR.Calralio.Balance.Properties.Text.NA;
                default:
                    throw new ArgumentOutOfRangeException(nameof(itemStatus), itemStatus, null);
            }
        }
    }
}
