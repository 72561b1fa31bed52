/*
 * Drives the terminal test screen: five TestItems in fixed order, one test at a time through
 * TerminalTest, and an ActivityState that gates every public action. RunTest sets RunningTest
 * during a test, then ReadyToFinish, or TestNotSupported when the balance rejects the command's
 * syntax, storing each item's status. Repeat and Finish both record all five statuses; Finish also
 * derives Result and raises completion, while Reset only clears statuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.TerminalTest
{
    public class TerminalTestActivity : BaseActivity
    {
        private readonly TerminalTest _test;
        private readonly IRecordService _recordService;
        private readonly ICore _core;
        /// <summary>
        /// Within this class only RunTest assigns it.
        /// </summary>
        private ActivityState _state;

        public override string Name
        {
            get { return DaVinciText.TerminalTestTitle; }
        }
        /// <summary>
        /// Built once in the constructor; FinishRecord reads items by index 0 to 4, so this order
        /// must match the keys written there.
        /// </summary>
        public IList<TestItem> Items { get; }

        public ActivityState State
        {
            get { return _state; }
            // Notifies only on a real change; the view model refreshes its instruction and
            // commands on each notification.
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public TerminalTestActivity(TerminalTest test, IRecordService recordService, ICore core)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            _test = test;
            _recordService = recordService;
            _core = core;
            // core is checked because OnInitializeAsync reads its connection state.
            var items = new List<TestItem>();
            items.Add(new TestItem(DaVinciText.BrightnessTest, TestType.BrightnessTest)); 
            items.Add(new TestItem(DaVinciText.TouchAndDisplayTest, TestType.TouchAndDisplayTest)); 
            items.Add(new TestItem(DaVinciText.SoundTest, TestType.SoundTest)); 
            items.Add(new TestItem(DaVinciText.KeyLedTest, TestType.KeyLedTest)); 
            items.Add(new TestItem(DaVinciText.StatusLightTest, TestType.StatusLightTest));
            Items = items;
        }

        /// <summary>
        /// Refuses to start unless the core reports Connected, before the base initialization runs.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Clears every item to NotStarted without writing a record.
        /// </summary>
        public void Reset()
        {
            if (State != ActivityState.ReadyToFinish && State != ActivityState.TestNotSupported)
            {
                throw new InvalidOperationException();
            }

            foreach (var item in Items)
            {
                item.Status = ItemStatus.NotStarted;
            }
        }

        /// <summary>
        /// Records the current statuses, then clears them so the tests can be run again.
        /// </summary>
        public void Repeat()
        {
            if (State != ActivityState.ReadyToFinish && State != ActivityState.TestNotSupported)
            {
                throw new InvalidOperationException();
            }

            // StartRecord must come before FinishRecord, which appends the results and closes the
            // record named after this type.
            _recordService.StartRecord(GetType().FullName);
            FinishRecord();
            foreach (var item in Items)
            {
                item.Status = ItemStatus.NotStarted;
            }
        }

        public void Finish()
        {
            if (State != ActivityState.ReadyToFinish && State != ActivityState.TestNotSupported)
            {
                throw new InvalidOperationException();
            }

            // Any failure beats any pass: Passed, Failed and three NotStarted give Fail, one
            // Passed and four NotStarted give Success, all NotStarted give Undefined.
            if (Items.Any(item => item.Status == ItemStatus.Failed))
            {
                Result = ExecutorResult.Fail;
            }
            else if (Items.Any(item => item.Status == ItemStatus.Passed))
            {
                Result = ExecutorResult.Success;
            }
            else
            {
                Result = ExecutorResult.Undefined;
            }
            _recordService.StartRecord(GetType().FullName);
            FinishRecord();
            RaiseCompleted();
        }

        public override bool HasUnsavedData
        {
            // True once any item has left NotStarted; Reset and Repeat make it false again.
            get { return Items.Any(i => i.Status != ItemStatus.NotStarted); }
        }

        /// <summary>
        /// Runs one item's test with the activity's cancellation token and turns the outcome into
        /// the item's status and the next state.
        /// </summary>
        public async Task RunTest(TestItem item)
        {
            // Rejected while a test runs, so only one test command from this activity is
            // outstanding at a time.
            if (State != ActivityState.ReadyToFinish && State != ActivityState.TestNotSupported)
            {
                throw new InvalidOperationException();
            }
            // This change disables all view model commands until the state leaves RunningTest.
            State = ActivityState.RunningTest;
            
            try
            {
                switch (item.Type)
                {
                    case TestType.BrightnessTest:
                        await _test.RunBrightnessTestAsync(CancellationTokenSource.Token);
                        break;
                    case TestType.TouchAndDisplayTest:
                        await _test.RunTouchAndDisplayTestAsync(CancellationTokenSource.Token);
                        break;
                    case TestType.SoundTest:
                        await _test.RunSoundTestAsync(CancellationTokenSource.Token);
                        break;
                    case TestType.KeyLedTest:
                        await _test.RunKeyLedTestAsync(CancellationTokenSource.Token);
                        break;
                    case TestType.StatusLightTest:
                        await _test.RunStatusLightTestAsync(CancellationTokenSource.Token);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                item.Status = ItemStatus.Passed;
            }
            catch (SyntaxErrorException)
            {
                // The balance does not accept this test's command: the item stays NotStarted and
                // TestNotSupported still permits every action.
                item.Status = ItemStatus.NotStarted;
                State = ActivityState.TestNotSupported;
                return;
            }
            catch (CommandFailedException e)
            {
                // Фильтр по первому байту не подходит, т. к. он совпадает у разных тестов. Т. к. наружу мы выставляет
                // второй байт, и он одинаков во всех тестах, будем того и обрабатывать.
                if (e.Response.Data[1] == "1")
                {
                    // Needs at least two data fields; a 1 in field 1 leaves the item NotStarted,
                    // any other value marks it Failed.
                    item.Status = ItemStatus.NotStarted;
                    State = ActivityState.ReadyToFinish;
                    return;
                }
                item.Status = ItemStatus.Failed;
                State = ActivityState.ReadyToFinish;
                return;
            }
            catch (ConnectorException)
            {
                // Connection errors keep the item NotStarted and are rethrown so the view model
                // can publish ConnectionRequiredEvent.
                item.Status = ItemStatus.NotStarted;
                State = ActivityState.ReadyToFinish;
                throw;
            }
            catch (Exception)
            {
                // Any other error marks the item Failed and is rethrown after the state is
                // restored.
                item.Status = ItemStatus.Failed;
                State = ActivityState.ReadyToFinish;
                throw;
            }
            State = ActivityState.ReadyToFinish;
        }

        /// <summary>
        /// Writes one results part with a title and the five statuses into the open record and
        /// finishes it.
        /// </summary>
        private void FinishRecord()
        {
            var result = new FormattedResult();
            result.AppendTitle(new Title{Key = "Base:Results"});
            result.AppendParameter(new ParameterWithFixedWidth{Key="DaVinci:BrightnessTest", Value = ItemStatusToString(Items[0].Status)});
            result.AppendParameter(new ParameterWithFixedWidth{Key="DaVinci:TouchAndDisplayTest", Value = ItemStatusToString(Items[1].Status)});
            result.AppendParameter(new ParameterWithFixedWidth{Key="DaVinci:SoundTest", Value = ItemStatusToString(Items[2].Status)});
            result.AppendParameter(new ParameterWithFixedWidth{Key="DaVinci:KeyLedTest", Value = ItemStatusToString(Items[3].Status)});
            result.AppendParameter(new ParameterWithFixedWidth{Key="DaVinci:StatusLightTest", Value = ItemStatusToString(Items[4].Status)});
            _recordService.AppendPart(result);
            _recordService.FinishRecord();
        }

        /// <summary>
        /// Passed maps to the pass text, Failed to the fail text, NotStarted to the not-available
        /// text.
        /// </summary>
        private string ItemStatusToString(ItemStatus itemStatus)
        {
            switch (itemStatus)
            {
                case ItemStatus.Passed:
                    return Balance.Properties.Text.ChecklistResultPass;
                case ItemStatus.Failed:
                    return Balance.Properties.Text.ChecklistResultFail;
                case ItemStatus.NotStarted:
                    return Balance.Properties.Text.NA;
                default:
                    throw new ArgumentOutOfRangeException("itemStatus", itemStatus, null);
            }
        }
    }
}
