/*
 * Drives a pressure test of a pump module as a checklist activity. The operator can set, start and
 * release pressure by hand, or run TestSequence, which steps the pump through 0.3, 0.4, 0.5 and
 * 0.6 bar set points and records a result row for each step. A background poll started on
 * activation keeps ActualPressure, ActualSystemState and IsUnderPressure current, and the step
 * checks read those values. Ql3PumpModuleTestState is the shared state: the pump controller's
 * state events, the stabilization timer, StopTestSequence and the sequence itself write it, while
 * HasProblems and WaitTimerEnd read it to cut a sequence short. The outcome is recorded by
 * checking the matching option of the single checklist item created in OnReset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Peripherals.Properties;


namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    /// <summary>
    /// Owns one pump controller and one stabilization timer for its whole lifetime; both are
    /// unhooked from this activity in OnCancelAsync.
    /// </summary>
    public class Ql3PumpModuleTestActivity : ChecklistActivity
    {
        #region Fields

        /// <summary>
        /// Backing field for Ql3PumpModuleTestState; it is written from the operator methods, the
        /// pump state event, the timer event and the test sequence, so the latest writer wins.
        /// </summary>
        private Ql3PumpModuleTestState _ql3PumpModuleTestState;

        private readonly Ql3PumpCtrl _ql3PumpCtrl;

        private readonly StabilizationTimer _stabilizationTimer;

        /// <summary>
        /// Every member of FixPressures, as returned by Enum.GetValues, offered for manual pressure
        /// selection.
        /// </summary>
        private IList<FixPressures> _pressureSelectionList =
            Enum.GetValues(typeof(FixPressures)).Cast<FixPressures>().ToList();

        private FixPressures _selectedPressure = FixPressures.NullPointFive;

        /// <summary>
        /// Set point of the TestBlock most recently started; CreateResultStep prints it in the row
        /// text, so it must still hold that step's pressure when the row is created.
        /// </summary>
        private decimal _actTestPressure;

        /// <summary>
        /// Four result rows, one per sequence step. PrepareTestSteps rebuilds them and
        /// CreateResultStep replaces them in place; the UI sees them only through
        /// PumpTestStepResults.
        /// </summary>
        private readonly ObservableCollection<IQl3PumpTestStepResult> _pumpTestStepResults =
            new ObservableCollection<IQl3PumpTestStepResult>();

        readonly ICore _core;

        /// <summary>
        /// Single checklist item. It stays null until OnReset runs, and SetResult and
        /// ResetCheckList iterate it through Checklist.
        /// </summary>
        ChecklistItem[] _items;

        /// <summary>
        /// This field and the next two are written by the background poll on a worker thread.
        /// </summary>
        bool isUnderPressure;

        decimal actualPressure;

        uint actualSystemState;

        int _actProgressValue;

        /// <summary>
        /// Seconds that DoWait holds each pressure step; TestSequence changes it between blocks.
        /// </summary>
        int _timeToWait;

        string _deviceMessage;

        #endregion

        #region Properties

        public override string Name => PeripheralsText.Ql3PumpTest;

        /// <summary>
        /// Read-only wrapper over _pumpTestStepResults, created once in the constructor so bindings
        /// keep one instance while the rows change.
        /// </summary>
        public ReadOnlyObservableCollection<IQl3PumpTestStepResult> PumpTestStepResults { get; }

        #endregion

        #region Construct

        public Ql3PumpModuleTestActivity(IRecordService recordService, ISicsClient sicsClient, ICore core) : base(
            ChecklistActivityState.Inactive, recordService)
        {
            // The controller is given the same CancellationTokenSource whose token TestBlock and
            // DoWait use for their delays.
            _ql3PumpCtrl = new Ql3PumpCtrl(sicsClient, CancellationTokenSource);
            _ql3PumpCtrl.Ql3PumpStateChanged += OnQl3PumpStateChanged;
            // Starts in ReadyState; OnActivatedAsync later moves it to InPreparationState.
            Ql3PumpModuleTestState = Ql3PumpModuleTestState.ReadyState;
            _stabilizationTimer = new StabilizationTimer();
            _core = core;
            PumpTestStepResults = new ReadOnlyObservableCollection<IQl3PumpTestStepResult>(_pumpTestStepResults);
            // Timer notifications drive ActProgressValue and end the wait in DoWait by setting
            // TimeIsUpState.
            _stabilizationTimer.PropertyChanged += StabilizationTimer_PropertyChanged;
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Mirrors the timer count into ActProgressValue. Any IsFinished notification sets
        /// TimeIsUpState, which is the signal WaitTimerEnd polls for.
        /// </summary>
        private void StabilizationTimer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_stabilizationTimer.Counter):
                    ActProgressValue = _stabilizationTimer.Counter;
                    break;
                case nameof(_stabilizationTimer.IsFinished):
                    ActProgressValue = _stabilizationTimer.Counter;
                    Ql3PumpModuleTestState = Ql3PumpModuleTestState.TimeIsUpState;
                    break;
            }
        }

        /// <summary>
        /// Completes when the token is cancelled or the state reaches TimeIsUp, Error, LeakageError
        /// or Cancelled, checking every 200 ms. A cancellation during the delay reaches the caller
        /// as a TaskCanceledException.
        /// </summary>
        private async Task WaitTimerEnd([NotNull] CancellationToken token)
        {
            await Task.Run(async () =>
            {
                while ( 
                    !token.IsCancellationRequested 
                    && Ql3PumpModuleTestState != Ql3PumpModuleTestState.TimeIsUpState
                    && Ql3PumpModuleTestState != Ql3PumpModuleTestState.ErrorState 
                    && Ql3PumpModuleTestState != Ql3PumpModuleTestState.LeakageErrorState
                    && Ql3PumpModuleTestState != Ql3PumpModuleTestState.CancelledState
                )
                {
                    await Task.Delay(200, token);
                }
            }, token);
        }

        /// <summary>
        /// Holds the current pressure for timeInSeconds. The timer is reset and restarted, progress
        /// starts at the full count, and afterwards the timer is stopped and progress is set to
        /// zero. For example, DoWait(60) shows 60, then follows the timer's Counter until
        /// IsFinished sets TimeIsUpState.
        /// </summary>
        private async Task DoWait(int timeInSeconds)
        {
            // Entering WaitTestTimeState first also clears a TimeIsUpState left by the previous
            // step; without this, WaitTimerEnd would return at once.
            Ql3PumpModuleTestState = Ql3PumpModuleTestState.WaitTestTimeState;
            _stabilizationTimer.Stop();
            _stabilizationTimer.Initialize(timeInSeconds, 1000);
            ActProgressValue = timeInSeconds;
            _stabilizationTimer.Start();
            await WaitTimerEnd(CancellationTokenSource.Token);
            _stabilizationTimer.Stop();
            ActProgressValue = 0;
        }

        /// <summary>
        /// Fire-and-forget poll loop: it reads the system status and then the pressure every given
        /// number of milliseconds until the token is cancelled. The returned Task is not kept.
        /// </summary>
        private void BackgroundWorker(int milliseconds, [NotNull] CancellationToken token)
        {
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        ActualSystemState = await _ql3PumpCtrl.GetActSystemStatus();
                        ActualPressure = await _ql3PumpCtrl.GetActPressure();
                        // A reading below 0.08 counts as unpressurized. For example, 0.05 gives
                        // false, while 0.08 or 0.30 give true.
                        if (ActualPressure < (decimal)0.08)
                        {
                            IsUnderPressure = false;
                        }
                        else
                        {
                            IsUnderPressure = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // A failed read leaves the previous values in place, and the loop still waits
                    // and retries. Once the token is cancelled, this delay throws and ends the
                    // loop.
                    await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), token);
                }
            }, token);
        }

        #endregion

        #region ChecklistOptions

        /// <summary>
        /// A fresh option array is built on each read.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        static IChecklistItemOption[] CreateOptions() => new IChecklistItemOption[]
        {
            new ChecklistItemOption {Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass},
            new ChecklistItemOption {Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail},
            new ChecklistItemOption {Name = Text.NA, RelatedResult = ExecutorResult.Undefined}
        };

        /// <summary>
        /// Rebuilds the checklist as one item carrying the text that SetResult matches against
        /// Identifier. The item gets its own option instances from CreateOptions.
        /// </summary>
        protected override void OnReset()
        {
            _items = new[]
            {
                new ChecklistItem("", "PerformTheQl3PumpTest", "Peripherals:QL3PumpTestResults", CreateOptions(), true)
            };

            // _items is assigned first so that Checklist already returns the new item when
            // base.OnReset runs.
            base.OnReset();
        }

        public override IEnumerable<IChecklistItem> Checklist => _items;

        #endregion


        #region Properties

        /// <summary>
        /// This setter and the ones below raise PropertyChanged on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public Ql3PumpModuleTestState Ql3PumpModuleTestState
        {
            get => _ql3PumpModuleTestState;
            set
            {
                _ql3PumpModuleTestState = value;
                RaisePropertyChanged(nameof(Ql3PumpModuleTestState));
            }
        }

        public bool IsUnderPressure
        {
            get => isUnderPressure;
            set
            {
                isUnderPressure = value;
                RaisePropertyChanged(nameof(IsUnderPressure));
            }
        }

        public decimal ActualPressure
        {
            get => actualPressure; 
            set
            {
                actualPressure = value;
                RaisePropertyChanged(nameof(ActualPressure));
            } 
        }
        
        public uint ActualSystemState
        {
            get => actualSystemState;
            set
            {
                actualSystemState = value;
                RaisePropertyChanged(nameof(ActualSystemState));
            }
        }

        public int ActProgressValue
        {
            get => _actProgressValue;
            set
            {
                _actProgressValue = value;
                RaisePropertyChanged(nameof(ActProgressValue));
            }
        }

        public int TimeToWait
        {
            get => _timeToWait;
            set
            {
                _timeToWait = value;
                RaisePropertyChanged(nameof(TimeToWait));
            }
        }

        public string DeviceMessage
        {
            get => _deviceMessage;
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        public IList<FixPressures> PressureSelectionList
        {
            get => _pressureSelectionList;
            set
            {
                _pressureSelectionList = value;
                RaisePropertyChanged(nameof(PressureSelectionList));
            }
        }

        public FixPressures SelectedPressure
        {
            get => _selectedPressure;
            set
            {
                _selectedPressure = value;
                RaisePropertyChanged(nameof(SelectedPressure));
            }
        }

        #endregion


        #region private Methods

        /// <summary>
        /// Checks each option of the PerformTheQl3PumpTest item whose RelatedResult equals result.
        /// It unchecks nothing, so callers rely on ResetCheckList having run at the start of each
        /// operation.
        /// </summary>
        private void SetResult(ExecutorResult result)
        {
            foreach (var checklistItem in Checklist)
            {
                if (checklistItem.Identifier == "PerformTheQl3PumpTest")
                {
                    foreach (var ivalue in checklistItem.Options)
                    {
                        if (ivalue.RelatedResult == result)
                        {
                            ivalue.IsChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks every option of every item, skipping null items and items without options.
        /// </summary>
        private void ResetCheckList()
        {
            foreach (var checklistItem in Checklist)
            {
                if (checklistItem?.Options != null)
                {
                    foreach (var ivalue in checklistItem.Options)
                    {
                        ivalue.IsChecked = false;
                    }
                }
            }
        }

        #endregion


        #region Methods

        #region Public Methodes

        /// <summary>
        /// Manual pressure: stops the pump and waits until the pressure is 0.005 or below, or a
        /// problem state is reached. Only then does it apply the new set point and start the pump.
        /// </summary>
        public async Task SetSelectedPressure()
        {
            ResetCheckList();
            await _ql3PumpCtrl.StopPump(false);
            while (await _ql3PumpCtrl.GetActPressure() > ((decimal)0.005) && !HasProblems());
            // The enum's underlying value is read as hundredths; for example, a member with value
            // 30 would give 0.30.
            await _ql3PumpCtrl.SetPressure((int)SelectedPressure * (decimal)0.01, true);
            await _ql3PumpCtrl.StartPump(false);

        }

        /// <summary>
        /// just the Stop Pump functionality
        /// </summary>
        /// <returns></returns>
        public async Task ReleasePressure()
        {
            // Clears any earlier pass or fail mark before the pump is stopped.
            ResetCheckList();
            await _ql3PumpCtrl.StopPump(false);
        }

        /// <summary>
        /// Lays out the four rows in step order with Status 3. TestWasSuccsessful does not treat 3
        /// as a failure, so a row never reached does not fail the run on its own. CreateResultStep
        /// later replaces rows 0 to 3 by index.
        /// </summary>
        private void PrepareTestSteps()
        {
            _pumpTestStepResults.Clear();
            _pumpTestStepResults.Add(
                new Ql3PumpTestStepResult {IdentifierText = PeripheralsText.Pressure + ": 0.3 " + PeripheralsText.Bar, Status = 3});
            _pumpTestStepResults.Add(
                new Ql3PumpTestStepResult {IdentifierText = PeripheralsText.Pressure + ": 0.4 " + PeripheralsText.Bar, Status = 3});
            _pumpTestStepResults.Add(
                new Ql3PumpTestStepResult {IdentifierText = PeripheralsText.LeakageTest, Status = 3});
            _pumpTestStepResults.Add(
                new Ql3PumpTestStepResult {IdentifierText = PeripheralsText.Pressure + ": 0.6 " + PeripheralsText.Bar, Status = 3});
        }

        /// <summary>
        /// Runs the four steps in order, each guarded by HasProblems so that a problem state skips
        /// the rest. After each TestBlock, that step's row is judged from the polled values: 0.3
        /// passes above 0.29, 0.4 passes above 0.39, the leakage step (a 60 s hold at 0.5) passes
        /// if the system state is 0 and the pressure is still above 0.4, and 0.6 passes above 0.59.
        /// Status 2 marks a met threshold and Status 1 a miss.
        /// </summary>
        public async Task TestSequence()
        {
            try
            {
                Ql3PumpModuleTestState = Ql3PumpModuleTestState.TestInRunningState;
                ResetCheckList();
                // The 0.3 and 0.4 blocks each hold for 5 s; TimeToWait stays 5 until after the 0.4
                // block.
                TimeToWait = 5;
                PrepareTestSteps();
                await TestBlock((decimal)0.3);
                if (!HasProblems())
                {
                    // Reads ActualPressure from the background poll at the end of the hold; for
                    // example, 0.295 gives Status 2 and 0.28 gives Status 1.
                    CreateResultStep(0, PeripheralsText.Pressure, ActualPressure > (decimal)0.29 ? 2 : 1);
                    await TestBlock((decimal)0.4);
                }
                // The next block, at 0.5, is the leakage hold and waits 60 s.
                TimeToWait = 60;
                if (!HasProblems())
                {
                    CreateResultStep(1, PeripheralsText.Pressure, ActualPressure > (decimal)0.39 ? 2 : 1);
                    await TestBlock((decimal) 0.5);
                }
                TimeToWait = 5;
                if (!HasProblems())
                {
                    // Row 2 uses onlyText, so its label gets no pressure suffix.
                    CreateResultStep(2, PeripheralsText.LeakageTest,
                        ActualSystemState == 0 && ActualPressure > (decimal) 0.4 ? 2 : 1, true);
                    await TestBlock((decimal) 0.6);
                }
                if (!HasProblems())
                {
                    CreateResultStep(3, PeripheralsText.Pressure, ActualPressure > (decimal) 0.59 ? 2 : 1);
                    await _ql3PumpCtrl.StopPump(false);
                }
            }
            catch (Exception) 
            {
                // an interrupted sequence counts as failed unless it was cancelled
                if (Ql3PumpModuleTestState != Ql3PumpModuleTestState.CancelledState)
                {
                    Ql3PumpModuleTestState = Ql3PumpModuleTestState.ErrorState;
                }
            }
            finally
            {
                // A cancelled run leaves the checklist unmarked. Otherwise Pass needs no problem
                // state and no row with Status 1; for example, rows 2,2,1,3 fail, and a run cut
                // short by an error fails through HasProblems.
                if (Ql3PumpModuleTestState != Ql3PumpModuleTestState.CancelledState)
                {
                    if (!HasProblems() && TestWasSuccsessful())
                    {
                        SetResult(ExecutorResult.Pass);
                        Ql3PumpModuleTestState = Ql3PumpModuleTestState.TestPassedState;
                    }
                    else
                    {
                        Ql3PumpModuleTestState = Ql3PumpModuleTestState.TestFailedState;
                        SetResult(ExecutorResult.Fail);
                    }
                }
            }
        }

        /// <summary>
        /// Sets CancelledState before stopping the pump so that HasProblems, WaitTimerEnd and the
        /// finally block of TestSequence all see the cancel. A failure to stop the pump is ignored.
        /// </summary>
        public async Task StopTestSequence()
        {
            Ql3PumpModuleTestState = Ql3PumpModuleTestState.CancelledState;
            try
            {
                await _ql3PumpCtrl.StopPump(false);
            }
            catch (Exception)
            {
                // ignored
            }
        }
        /// <summary>
        /// True unless some row has Status 1, and rows still at 3 count as success here. For
        /// example, statuses 2,2,2,2 or 2,2,3,3 give true, and 2,1,2,2 gives false.
        /// </summary>
        private bool TestWasSuccsessful()
        {
            bool isActualStatus = true;
            foreach (var ivalue in _pumpTestStepResults)
            {
                if (ivalue.Status == 1)
                {
                    isActualStatus = false;
                }
            }
            return isActualStatus;
        }

        /// <summary>
        /// Replaces the row at index, so PrepareTestSteps must already have filled four rows.
        /// Unless onlyText is set, the label gets the current set point in invariant form; for
        /// example, 0.4 gives the identifier, then ": 0.4 ", then the bar text.
        /// </summary>
        private void CreateResultStep(int index, string identifierText, int result, bool onlyText = false)
        {
            Ql3PumpTestStepResult resultRow;
            if (onlyText)
            {
                resultRow = new Ql3PumpTestStepResult
                {
                    IdentifierText = identifierText,
                    Status = result
                };
            }
            else
            {
                resultRow = new Ql3PumpTestStepResult
                {
                    IdentifierText = identifierText + ": " +  _actTestPressure.ToString(CultureInfo.InvariantCulture) + " " + PeripheralsText.Bar,
                    Status = result
                };
            }
            // Removing and inserting at the same index keeps row order and raises collection
            // change notifications for the bound list.
            _pumpTestStepResults.RemoveAt(index);
            _pumpTestStepResults.Insert(index, resultRow);
        }

        /// <summary>
        /// Runs one step: record the set point, stop the pump, pause 2 s, set the pressure, start
        /// the pump, pause 1 s, then hold for TimeToWait seconds. Each stage runs only while
        /// HasProblems is false, and the delays throw when the shared token is cancelled.
        /// </summary>
        private async Task TestBlock(decimal pressure)
        {
            ResetCheckList();
            // Stored before any await so that CreateResultStep labels the row with this block's
            // pressure.
            _actTestPressure = pressure;
            await _ql3PumpCtrl.StopPump(false);

            if (!HasProblems())
            {
                await Task.Delay(2000, CancellationTokenSource.Token);
            }
            if (!HasProblems())
            {
                await _ql3PumpCtrl.SetPressure(pressure, false);
            }
            if (!HasProblems())
            {
                await _ql3PumpCtrl.StartPump(false);                
            }
            if (!HasProblems())
            {
                await Task.Delay(1000, CancellationTokenSource.Token);
                await DoWait(TimeToWait);                
            }
        }

        /// <summary>
        /// The problem states are Error, LeakageError, Cancelled and OverPressure; TimeIsUp and the
        /// running states are not problems.
        /// </summary>
        private bool HasProblems()
        {
            return Ql3PumpModuleTestState == Ql3PumpModuleTestState.ErrorState ||
                   Ql3PumpModuleTestState == Ql3PumpModuleTestState.LeakageErrorState ||
                   Ql3PumpModuleTestState == Ql3PumpModuleTestState.CancelledState ||
                   Ql3PumpModuleTestState == Ql3PumpModuleTestState.OverPressureState;
        }

        /// <summary>
        /// Manual start that keeps the current set point; it first clears any earlier mark.
        /// </summary>
        public async Task StartPressure()
        {
            ResetCheckList();
            await _ql3PumpCtrl.StartPump(true);
        }

        /// <summary>
        /// Maps the controller's state onto the activity state. Error and leakage error also copy
        /// the device message and mark the checklist Fail. Over-pressure copies the message but
        /// leaves the checklist alone. The three normal states clear the message, and any other
        /// controller state changes nothing.
        /// </summary>
        private void OnQl3PumpStateChanged(object sender, EventArgs e)
        {
            switch (_ql3PumpCtrl.Ql3PumpCtrlState)
            {
                case Ql3PumpCtrlState.Running:
                    DeviceMessage = "";
                    Ql3PumpModuleTestState = Ql3PumpModuleTestState.RunningState;
                    break;
                case Ql3PumpCtrlState.TestIsRunning:
                    DeviceMessage = "";
                    Ql3PumpModuleTestState = Ql3PumpModuleTestState.TestInRunningState;
                    break;
                case Ql3PumpCtrlState.Ready:
                    DeviceMessage = "";
                    Ql3PumpModuleTestState = Ql3PumpModuleTestState.ReadyState;
                    break;
                case Ql3PumpCtrlState.Error:
                    Ql3PumpModuleTestState = Ql3PumpModuleTestState.ErrorState;
                    DeviceMessage = _ql3PumpCtrl.DeviceMessage;
                    SetResult(ExecutorResult.Fail);
                    break;
                case Ql3PumpCtrlState.LeakageErrorState:
                    Ql3PumpModuleTestState = Ql3PumpModuleTestState.LeakageErrorState;
                    DeviceMessage = _ql3PumpCtrl.DeviceMessage;
                    SetResult(ExecutorResult.Fail);
                    break;
                case Ql3PumpCtrlState.OverPressureState:
                    Ql3PumpModuleTestState = Ql3PumpModuleTestState.OverPressureState;
                    DeviceMessage = _ql3PumpCtrl.DeviceMessage;
                    break;
            }
        }

        /// <summary>
        /// Unhooks both event sources before the emergency stop, so no later timer or pump event
        /// changes the state during teardown.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            _stabilizationTimer.PropertyChanged -= StabilizationTimer_PropertyChanged;
            _stabilizationTimer?.Cleanup();

            _ql3PumpCtrl.Ql3PumpStateChanged -= OnQl3PumpStateChanged;
            await _ql3PumpCtrl.EmergencyStop();

            await base.OnCancelAsync();
        }

        /// <summary>
        /// Stops the pump, ignoring any failure, then sets FinishState and an activity Result of
        /// Pass, whatever the sequence outcome, before the base class finishes.
        /// </summary>
        public override async Task Finish()
        {
            try
            {
                await _ql3PumpCtrl.StopPump(true);
            }
            catch (Exception)
            {
                //ignored
            }
            Ql3PumpModuleTestState = Ql3PumpModuleTestState.FinishState;
            Result = ExecutorResult.Pass;
            await base.Finish();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Requires the core state to be Ok; otherwise activation fails before the pump is
            // touched.
            if(_core.CoreState != CoreState.Ok)
            {
                throw new ConnectionRequiredException();
            }
            try
            {
                // Stops the pump at activation; a failure here does not block activation.
                await _ql3PumpCtrl.StopPump(true);
            }
            catch (Exception)
            {
                //ignored
            }
            await base.OnActivateAsync(cancellationToken);
        }


        /// <summary>
        /// Enters InPreparationState, then starts the 200 ms poll with the activation token, so
        /// polling runs until that token is cancelled.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            Ql3PumpModuleTestState = Ql3PumpModuleTestState.InPreparationState;
            await base.OnActivatedAsync(cancellationToken);
            BackgroundWorker(200, cancellationToken);           
        }

        /// <summary>
        /// Only moves InPreparationState to ReadyState; in any other state it does nothing.
        /// </summary>
        public void Proceed()
        {
            switch (Ql3PumpModuleTestState)
            {
                case Ql3PumpModuleTestState.InPreparationState:
                    Ql3PumpModuleTestState = Ql3PumpModuleTestState.ReadyState;
                    break;
            }
        }

        #endregion

        #endregion

    }
}
