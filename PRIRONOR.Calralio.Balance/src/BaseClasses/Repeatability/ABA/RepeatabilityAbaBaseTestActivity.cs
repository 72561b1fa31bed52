/*
 * Runs an ABA repeatability test on a connected balance as a polled state machine. Public commands
 * such as ConfirmSettings, Undo, TakeWeight, Reset, Repeat and Finish only store a request in
 * AsyncReq. RunAsync then calls RunStateMachine every 200 ms, and each call consumes that request
 * once, reads the current weight and load-cell temperature, and moves State forward. When the test
 * weight is in range, a StabilizationTimer is started, and when it finishes it issues TakeWeight,
 * which is what triggers a measurement. A finished or repeated run writes a record through
 * CreateRecord, and a Reset or Repeat puts the activity back into awaiting settings confirmation.
 */
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA
{
    /// <summary>
    /// The ABA settings and result are the base class's ActivityTestSettings and ActivityTestResult
    /// viewed through casts, so the base class and this class always work on the same instances.
    /// </summary>
    public class RepeatabilityAbaBaseTestActivity : RepeatabilityBaseTestActivity
    {
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Sets the allowed deviation to a tenth of the test weight. For a 200 g test weight, the
        /// zero window is 0 with 20 g passed as deviation, the load window is 200 g with 20 g, and
        /// unloading is recognised at readings of 180 g or below.
        /// </summary>
        protected const decimal DeflectionFactor = 0.1m;
        readonly IBalanceInfo _balanceInfo;
        protected readonly ICore Core;
        /// <summary>
        /// Starts from the cached balance info on each activation, and is only re-queried from the
        /// balance when that cache says the model is approved.
        /// </summary>
        protected bool IsApprovedModel;

        public override string Name
        {
            get { return Properties.Text.RepeatabilityABAextMCTestTitle; }
        }

        public override RepeatabilityBaseSettings RepeatTestSettings
        {
            // Creates the ABA settings lazily on first access and stores them in the shared base
            // field, so the cast in RepAbaTestSettings works unless another settings type was
            // assigned first.
            get { return ActivityTestSettings ?? (ActivityTestSettings = new RepeatabilityAbaTestSettings()); }
        }

        public override RepeatabilityBaseTestResult RepeatTestResult
        {
            get { return ActivityTestResult ?? (ActivityTestResult = new RepeatabilityAbaTestResult()); }
        }

        public RepeatabilityAbaTestSettings RepAbaTestSettings
        {
            // Throws InvalidCastException if ActivityTestSettings already holds a non-ABA settings
            // object.
            get { return (RepeatabilityAbaTestSettings)RepeatTestSettings; }
        }

        public RepeatabilityAbaTestResult RepAbaTestResult
        {
            get { return (RepeatabilityAbaTestResult)RepeatTestResult; }
        }

        public override RepeatabilityState State
        {
            get { return StateOfActivity; }
            set
            {
                // Skips the notification when the value is unchanged, so repeated assignments of
                // the same state don't raise PropertyChanged.
                if (value == StateOfActivity) { return; }

                StateOfActivity = value;
                RaisePropertyChanged("State");
            }
        }

        /// <summary>
        /// Counter changes are forwarded as State changes so listeners can refresh the countdown,
        /// and an IsFinished change issues TakeWeight (see _stabilizationTimer_PropertyChanged).
        /// </summary>
        protected readonly StabilizationTimer StabilizationTimer = new StabilizationTimer();

        public RepeatabilityAbaBaseTestActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IBalanceInfo balanceInfo,
            ICore core,
            Weighing.IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider)
        {
            if (balanceInfo == null) { throw new ArgumentNullException("balanceInfo"); }
            if (core == null) { throw new ArgumentNullException("core"); }

            _balanceInfo = balanceInfo;
            Core = core;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Fails with ConnectionRequiredException before any specification is loaded when the
            // core is not connected.
            if (Core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                // The order matters: the specification is assigned first, ResetToDefaults runs
                // after it, and the result reset then reads the test weight, tolerance, unit and
                // test counts that the settings now hold.
                RepAbaTestSettings.Specification = await TestSpecificationProvider.GetRepeatabilityAbaSpecification(cancellationToken);
                RepAbaTestSettings.ResetToDefaults();
                RepAbaTestResult.Reset(
                    RepeatTestSettings.TestWeight,
                    RepAbaTestSettings.ToleranceAba,
                    RepeatTestSettings.MeasurementUnit,
                    RepAbaTestSettings.NumberOfPretestsRequested,
                    RepAbaTestSettings.NumberOfTestsRequested);
            }
            catch (UnsupportedUnitException unsupportedUnitException)
            {
                // Keeps the unit exception as the inner exception under a user-facing message.
                throw new InvalidOperationException(Properties.Text.UnitDefinedInDsmNotSupported, unsupportedUnitException);
            }
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            IsApprovedModel = _balanceInfo.IsApprovedModel;
            
            if (IsApprovedModel)
            {
                try
                {
                    // A ConnectorException here marks the instrument busy and finishes the
                    // activity without throwing. Any other failure is rethrown wrapped with the
                    // busy-instrument text.
                    IsApprovedModel = await Balance.IsApprovedModel(cancellationToken);
                }
                catch (ConnectorException)
                {
                    ErrorState = ErrorState.InstrumentBusy;
                    State = RepeatabilityState.Finished;
                }
                catch (Exception ex)
                {
                    throw new Exception(Properties.Text.InstrumentBusyInstruction, ex);
                }
            }

            if (State != RepeatabilityState.Finished)
            {
                // Handlers are attached only when activation was not ended by the busy check.
                RepeatTestResult.PropertyChanged += _testResult_PropertyChanged;
                StabilizationTimer.PropertyChanged += _stabilizationTimer_PropertyChanged;

                PendingIssueProvider.ClearIssues();

                Result = ExecutorResult.None;
                ErrorState = ErrorState.NoError;
                State = RepeatabilityState.AwaitingSettingsConfirmation;
            }

            await base.OnActivatedAsync(cancellationToken);

            // Raises completion when the busy check finished the activity without a result, so the
            // caller does not wait for a run that will never start.
            if (State == RepeatabilityState.Finished && Result == ExecutorResult.None
                && ErrorState == ErrorState.InstrumentBusy)
            {
                this.RaiseCompleted();
            }
        }

        protected virtual async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            // Acts only when the balance reports Service mode. The callback maps
            // ModeSwitchSucceeded to AwaitingSettingsConfirmation and every other manager state to
            // AwaitingApprovedModeSwitch. Cancellation ends the activity with an Error result.
            if (await Balance.GetBalanceModeAsync(cancellationToken) == BalanceMode.Service)
            {
                try
                {
                    await BalanceModeManager.EnsureModeAsync(
                        BalanceMode.User,
                        state => State = state == BalanceModeManagerState.ModeSwitchSucceeded
                            ? RepeatabilityState.AwaitingSettingsConfirmation
                            : RepeatabilityState.AwaitingApprovedModeSwitch,
                        cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    Result = ExecutorResult.Error;
                    State = RepeatabilityState.Finished;
                }
            }
        }

        protected override void ResetInternal()
        {
            // Differs from PreResetInternal only by also restoring the default settings. The
            // Repeat path uses PreResetInternal alone so the user's settings survive.
            PreResetInternal();

            RepeatTestSettings.ResetToDefaults();
        }

        protected override void PreResetInternal()
        {
            base.PreResetInternal();

            // Ends the timer before the result is cleared, so no countdown keeps running into the
            // reset result.
            StabilizationTimer.End();
            RepAbaTestResult.Reset(
                RepeatTestSettings.TestWeight,
                RepAbaTestSettings.ToleranceAba,
                RepeatTestSettings.MeasurementUnit,
                RepAbaTestSettings.NumberOfPretestsRequested,
                RepAbaTestSettings.NumberOfTestsRequested);
        }

        protected override void OnDeactivate()
        {
            State = RepeatabilityState.AwaitingSettingsConfirmation;
        }

        protected virtual void _testResult_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ReadOnlyTestMeasurements":
                    // A change in the measurement list is reported to listeners as a change of
                    // Result.
                    RaisePropertyChanged("Result");
                    break;
            }
        }

        protected void _stabilizationTimer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Counter":
                    RaisePropertyChanged("State");
                    break;
                case "IsFinished":
                    // With auto start active, this is what moves AwaitingTestWeightTakeoverRequest
                    // to TakingMeasurement on the next poll. TakeWeight throws
                    // InvalidOperationException if State is then in neither takeover state.
                    TakeWeight();
                    break;
            }
        }

        public int StabilizationTimeCounter { 
            get { return StabilizationTimer.Counter; } 
        }

        public override bool HasUnsavedData
        {
            get
            {
                // Reports false while the activity is Finished or waiting for an approved-mode
                // switch. Otherwise it reports true when settings were modified or the first
                // stored measurement is not empty. Only the first measurement is inspected, and it
                // is cast to the ABA measurement type.
                return !(State == RepeatabilityState.Finished || State == RepeatabilityState.AwaitingApprovedModeSwitch)
                    && (RepeatTestSettings.HasModifications 
                        || (RepeatTestResult.ReadOnlyTestMeasurements.Any() 
                            && !((RepeatabilityAbaTestMeasurement)RepeatTestResult.ReadOnlyTestMeasurements.First()).IsEmpty));
            }
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // The machine leaves SettingsConfirmed only after a ConfirmSettings request.
            State = RepeatabilityState.SettingsConfirmed;

            try
            {
                // Reset and Repeat requests end the loop at its next check, before RunStateMachine
                // can consume them, so AsyncReq still holds them for the branch below.
                while (State != RepeatabilityState.Finished
                    && AsyncReq != AsyncRequest.Reset
                    && AsyncReq != AsyncRequest.Repeat)
                {
                    await RunStateMachine(cancellationToken);
                    await Task.Delay(200, cancellationToken);
                }

                if (State == RepeatabilityState.Finished)
                {
                    // A normal finish writes the record before signalling completion.
                    await CreateRecord(cancellationToken);

                    this.RaiseCompleted();
                }
                else
                {
                    if (AsyncReq == AsyncRequest.Reset)
                    {
                        // Reset discards the user's settings. Repeat keeps them but saves a record
                        // of the run first. Both then clear the results through PreResetInternal.
                        RepeatTestSettings.ResetToDefaults();
                    }
                    else if (AsyncReq == AsyncRequest.Repeat)
                    {
                        await CreateRecord(cancellationToken);
                    }

                    PreResetInternal();
                    State = RepeatabilityState.AwaitingSettingsConfirmation;
                }
            }
            catch (Exception ex)
            {
                // Any failure leaves the activity reset, with an Error result, back in settings
                // confirmation, and with the timer cleaned up. Only failures other than
                // cancellation and ConnectorException are flagged as InstrumentBusy before
                // rethrowing.
                Result = ExecutorResult.Error;
                ResetInternal();
                State = RepeatabilityState.AwaitingSettingsConfirmation;
                StabilizationTimer.Cleanup();
                if (!(ex is OperationCanceledException) && !(ex is ConnectorException))
                {
                    ErrorState = ErrorState.InstrumentBusy;
                }

                throw;
            }
        }

        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            var asyncRequest = AsyncReq;
            // Reads and clears the request, so each command is handled on exactly one poll. A
            // command stored after this line waits for the next poll.
            AsyncReq = AsyncRequest.None;

            switch (asyncRequest)
            {
                case AsyncRequest.Undo:
                    // Undo runs before the weight is read, so the switch below already sees the
                    // state that the undo chose.
                    RunStateMachine_Undo();
                    break;
            }

            IWeightSample currentWeightSample = null;
            bool isInZeroRange = false;
            bool isInLoadRange = false;
            decimal? currentWeightTemperature = null;

            // In ReadyToFinish the balance is not read, so currentWeightSample stays null and both
            // range flags stay false while waiting for Finish or Repeat.
            if (State != RepeatabilityState.ReadyToFinish)
            {
                currentWeightSample = await WeightProvider.GetCurrentWeight(cancellationToken);

                try
                {
                    currentWeightTemperature = await Balance.GetLoadCellTemperature(cancellationToken);
                }
                catch (NullReferenceException)
                {
                    //LC with no temp available - doesn't matter
                }

                // checking for correct unit
                if (currentWeightSample.DisplayUnit != Weighing.Unit.None
                    && currentWeightSample.DisplayUnit != RepeatTestSettings.MeasurementUnit)
                {
                    // A display unit of None is accepted. Because the range flags remain false on
                    // a wrong unit or an invalid reading, no weight-driven transition can happen
                    // on such a poll.
                    ErrorState = ErrorState.WrongBalanceUnit;
                } 
                // only continue checks if reading is valid
                else if (currentWeightSample.Reading == null || currentWeightSample.LoadRange != Weighing.LoadRange.InWeighingRange) {
                    ErrorState = ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = ErrorState.NoError;
                    if (currentWeightSample.Reading != null)
                    {
                        isInZeroRange = currentWeightSample.Reading.IsInRange(
                                Weighing.Weight.Zero,
                                new Weighing.Weight(RepeatTestSettings.TestWeight.Gram * DeflectionFactor));
                        isInLoadRange = currentWeightSample.Reading.IsInRange(
                                RepeatTestSettings.TestWeight,
                                new Weighing.Weight(RepeatTestSettings.TestWeight.Gram * DeflectionFactor));
                    }
                }
            }

            switch (State)
            {
                case RepeatabilityState.SettingsConfirmed:
                    if (asyncRequest == AsyncRequest.ConfirmSettings)
                    {
                        // Clears results again with the settings as confirmed now, since they may
                        // have been edited after initialization.
                        RepAbaTestResult.Reset(
                            RepeatTestSettings.TestWeight,
                            RepAbaTestSettings.ToleranceAba,
                            RepeatTestSettings.MeasurementUnit,
                            RepAbaTestSettings.NumberOfPretestsRequested,
                            RepAbaTestSettings.NumberOfTestsRequested);
                        await StartStatusRecord(cancellationToken);
                        State = RepeatabilityState.AwaitingPanEmptyConfirmation;
                    }
                    break;

                case RepeatabilityState.AwaitingPanEmptyConfirmation:
                    if (asyncRequest == AsyncRequest.ConfirmPanEmpty)
                    {
                        try
                        {
                            // The separate source lets Reset cancel just the zeroing, while the
                            // Register call also forwards cancellation of the outer token. Both
                            // are disposed when the block exits.
                            using (SubTaskCancellationToken = new CancellationTokenSource())
                            using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                            {
                                State = RepeatabilityState.Zeroing;
                                await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);

                                State = RepeatabilityState.AwaitingEmptyStability;
                                // Prepares the first measurement slot only after zeroing
                                // succeeded.
                                RepAbaTestResult.SetNextMeasurement();
                            }
                        }
                        catch (ConnectorException)
                        {
                            // A connection failure aborts and propagates to RunAsync's handler. A
                            // timeout aborts quietly, and a cancellation (for example from Reset)
                            // sets Error. Both of those wait in ReadyToFinish.
                            Result = ExecutorResult.Aborted;
                            State = RepeatabilityState.ReadyToFinish;
                            throw;
                        }
                        catch (TimeoutException)
                        {
                            Result = ExecutorResult.Aborted;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                        catch (OperationCanceledException)
                        {
                            Result = ExecutorResult.Error;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                    }
                    break;

                case RepeatabilityState.AwaitingEmptyStability:
                    // Requires a stable reading inside the zero window, so an unstable pan near
                    // zero keeps waiting.
                    if (isInZeroRange 
                        && currentWeightSample.IsStable)
                    {
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                    }
                    break;
                case RepeatabilityState.AwaitingTestWeightLoad:
                    if(isInLoadRange)
                    {
                        // With auto start, the stabilization countdown begins as soon as the
                        // weight is in range. Without it, a user TakeWeight in Request2 starts the
                        // countdown and moves to the same takeover state, so both paths measure
                        // after a further TakeWeight.
                        if (RepAbaTestSettings.AutoStartSelection == EAutoStart.Active)
                        {
                            StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime, 1000);
                            State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                        }
                        else
                        {
                            State = RepeatabilityState.AwaitingTestWeightTakeoverRequest2;
                        }
                    }
                    break;
                case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
                    // Taking the weight off during the countdown stops the timer and waits for a
                    // new load. Both checks run, so a TakeWeight request on the same poll still
                    // wins.
                    if(!isInLoadRange)
                    {
                        StabilizationTimer.End();
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                    }
                    if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        State = RepeatabilityState.TakingMeasurement;
                    }
                    break;
                case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
                    if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime, 1000);
                        State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                    }
                    break;
                case RepeatabilityState.TakingMeasurement:
                    StabilizationTimer.End();
                    // Stores the sample and temperature read at the start of this poll. The
                    // temperature may be null when the balance provides none. Console.Beep plays a
                    // 1000 Hz tone for 500 ms.
                    RepAbaTestResult.SetMeasurement(currentWeightSample, currentWeightTemperature);
                    Console.Beep(1000, 500);
                    State = RepAbaTestResult.IsMeasurementFinished()
                        ? RepeatabilityState.ReadyToFinish
                        : RepeatabilityState.AwaitingTestWeightUnload;
                    if (this.State == RepeatabilityState.ReadyToFinish)
                    {
                        // Passed and InTolerance map to Success, Failed and OutOfTolerance map to
                        // Failure, and any other value leaves Result unchanged.
                        switch (RepeatTestResult.TestResult)
                        {
                            case TestResult.Passed: this.Result = ExecutorResult.Success; break;
                            case TestResult.Failed: this.Result = ExecutorResult.Failure; break;
                            case TestResult.InTolerance: this.Result = ExecutorResult.Success; break;
                            case TestResult.OutOfTolerance: this.Result = ExecutorResult.Failure; break;
                            }
                    }
                    break;

                case RepeatabilityState.AwaitingTestWeightUnload:
                    // With a 200 g test weight, a reading of 180 g or less counts as unloaded. The
                    // pan then goes straight back to load waiting for the next measurement,
                    // without another zero check.
                    if (ErrorState == ErrorState.NoError && currentWeightSample != null
                        && currentWeightSample.Reading <= (RepeatTestSettings.TestWeight - new Weight(RepeatTestSettings.TestWeight.Gram * DeflectionFactor)))
                    {
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                        RepAbaTestResult.SetNextMeasurement();
                    }
                    break;

                case RepeatabilityState.ReadyToFinish:
                    // Finished is reached only through an explicit Finish request, which is what
                    // lets RunAsync write the record.
                    if (asyncRequest == AsyncRequest.Finish)
                    {
                        State = RepeatabilityState.Finished;
                    }
                    break;
            }
        }

        public virtual void RunStateMachine_Undo()
        {
            // Stops any running countdown even when there is nothing to undo.
            StabilizationTimer.End();
            // An undo with no stored measurements changes nothing. Otherwise, removing the last
            // finished measurement returns to the empty-pan confirmation. Any other case waits for the
            // weight to be unloaded before the next load.
            if (RepeatTestResult.ReadOnlyTestMeasurements.Any())
            {
                RepeatTestResult.Undo();
                State = RepAbaTestResult.NumberOfIndividualMeasurementsFinished == 0
                    ? RepeatabilityState.AwaitingPanEmptyConfirmation :
                    RepeatabilityState.AwaitingTestWeightUnload;
                // Clears a Success or Failure that may have been set when the test reached
                // ReadyToFinish, since the test is unfinished again.
                this.Result = ExecutorResult.None;
            }
        }

        public void ResetSettingsToDefault()
        {
            RepeatTestSettings.ResetToDefaults();
        }

        public void ConfirmSettings()
        {
            AsyncReq = AsyncRequest.ConfirmSettings;
        }

        public virtual bool CanUndo()
        {
            // Undo is unavailable before settings are confirmed and until at least one individual
            // measurement has finished.
            if (State == RepeatabilityState.AwaitingSettingsConfirmation)
            {
                return false;
            }

            if (RepAbaTestResult.NumberOfIndividualMeasurementsFinished < 1)
            {
                return false;
            }

            return true;
        }

        public void Undo()
        {
            AsyncReq = AsyncRequest.Undo;
        }

        public override void TakeWeight()
        {
            // Also reached from the stabilization timer, so this check guards both user clicks and
            // timer completion.
            if (State != RepeatabilityState.AwaitingTestWeightTakeoverRequest && State != RepeatabilityState.AwaitingTestWeightTakeoverRequest2)
            {
                throw new InvalidOperationException();
            }

            AsyncReq = AsyncRequest.TakeWeight;
        }

        public override void Reset()
        {
            // Before a run is confirmed, the reset is applied directly instead of being queued.
            if (State == RepeatabilityState.AwaitingSettingsConfirmation)
            {
                ResetInternal();
                return;
            }

            try
            {
                // Cancels only a pending zeroing. Exceptions are ignored because the source may
                // already be disposed after its using block ended. The reset itself happens in
                // RunAsync once the loop sees the Reset request.
                SubTaskCancellationToken?.Cancel();
            }
            catch (Exception)
            {
            }
            
            AsyncReq = AsyncRequest.Reset;
        }

        public override void Repeat()
        {
            // Repeat and Finish are accepted only once all measurements are done.
            if (State != RepeatabilityState.ReadyToFinish)
            {
                throw new InvalidOperationException();
            }

            AsyncReq = AsyncRequest.Repeat;
        }

        public override void Finish()
        {
            if (State != RepeatabilityState.ReadyToFinish)
            {
                throw new InvalidOperationException();
            }

            AsyncReq = AsyncRequest.Finish;
            // Cleans up the timer immediately instead of waiting for the loop to reach Finished.
            StabilizationTimer.Cleanup();
        }

        protected override async Task CreateRecord(CancellationToken cancellationToken)
        {
            try
            {
                // The record is keyed by the concrete type name. It contains the start statuses
                // captured earlier, followed by balance and adjustment statuses fetched now. Any
                // failure is only logged, and FinishRecord still runs so the record is always
                // closed.
                RecordService.StartRecord(GetType().FullName);
                RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
                RecordService.AppendPart(BalanceStartStatus);
                RecordService.AppendPart(AdjustmentStartStatus);
                RecordService.AppendPart(await Balance.GetBalanceStatusAtEndAsync(cancellationToken));
                RecordService.AppendPart(await Balance.GetAdjustmentStatusAtEndAsync(cancellationToken));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            RecordService.FinishRecord();
        }
    }
}
