/*
 * Runs a differential linearity test as a polled state machine that alternates between a preload
 * step and a test weight step. Each pass takes the pending request, runs any undo, reads the
 * balance, checks unit and load range, and decides whether the reading lies near a target weight.
 * The target is derived from the preload step weight, the tare tracked in CurrentTareValue and the
 * current weight range. Settings confirmation, pan-empty confirmation and finishing are handled in
 * RunStateMachine, and every other state goes to the overridable RunStateMachineSupplementaryTask.
 * Readings go to the preload or test weight slot of the current measurement, depending on its
 * StepState.
 */
using PRIRONOR.Calralio.Encryption;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential
{
    public abstract class LinearityDifferentialBaseTestActivity : LinearityBaseTestActivity
    {
        private IBalance _balance;
        /// <summary>
        /// Backs IsNotLftBalance; OnActivateAsync stores the negated approval result here.
        /// </summary>
        private bool isLftBalance;
        public override string Name
        {
            get
            {
                return Text.LinearityDifferentialTestTitle;
            }
        }


        public override ILinearityTestResult LinTestResult
        {
            get
            {
                // Created on first access and then reused; Reset clears it when settings are
                // confirmed.
                return LTestResult ?? (LTestResult = new LinearityDifferentialTestResult());
            }
        }

        public virtual Weight PreloadStepWeight
        {
            get
            {
                // The cast relies on LTestResult holding a LinearityDifferentialTestResult, as the
                // LinTestResult getter creates it.
                return ((LinearityDifferentialTestResult)LinTestResult).PreloadStepWeight;
            }
        }

        /// <summary>
        /// When a subclass returns true, each pass outside the finishing and settings states reads
        /// the load cell temperature and hands it to RunStateMachineSupplementaryTask.
        /// </summary>
        protected virtual bool GetCellTemperature { get { return false; } }

        public bool IsNotLftBalance
        {
            get => isLftBalance;
            set
            {
                isLftBalance = value;

                RaisePropertyChanged(nameof(IsNotLftBalance));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Queried on activation, so IsNotLftBalance is true when the balance does not report
            // an approved model.
            var isLftModel = await _balance.IsApprovedModel(cancellationToken);
            IsNotLftBalance = !isLftModel;
        }

        /// <summary>
        /// Internal object to track the current tare weight value of the balance which is relevant to the differential linearity test state.
        /// </summary>
        /// <remarks>This value is not neccessaryly reflecting the actual balance state.</remarks>
        protected Weight CurrentTareValue { get; set; } = Weight.Zero;

        /// <summary>
        /// Replaced with the balance's host unit when settings are confirmed; GetTargetWeight uses
        /// it to rebuild the tare weight.
        /// </summary>
        protected Unit HostUnit { get; set; } = Unit.Gram;

        public LinearityDifferentialBaseTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, ICore core
            , IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
        {
            _balance = balance;
        }

        /// <summary>
        /// A state machine to control the actions of the test. The current state of the test
        /// as well as the current weight is taken into account when actions are triggered.
        /// </summary>
        protected sealed override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // The request is taken and reset at once, so each request acts during one pass only.
            var request = AsyncReq;
            AsyncReq = AsyncRequest.None;

            if (request == AsyncRequest.Undo)
            {
                // Undo runs before the weight is read, so the same pass already works with the
                // state restored by UndoTask.
                await UndoTask(cancellationToken);
            }

            var currentWeightSample = await GetCurrentWeight(cancellationToken);

            // Stays false in ReadyToFinish and SettingsConfirmed and whenever the reading is
            // rejected, so no weight-driven transition can fire then.
            bool isInTargetLoadRange = false;

            decimal? currentCellTemperature = null;
            // Everything has to be as true, in all other cases the current weight will be ignored.
            if (State != LinearityTestState.ReadyToFinish && State != LinearityTestState.SettingsConfirmed)
            {
                if (GetCellTemperature)
                {
                    try
                    {
                        // A NullReferenceException leaves the temperature null and the pass
                        // continues.
                        currentCellTemperature = await Balance.GetLoadCellTemperature(cancellationToken);
                    }
                    catch (NullReferenceException) { }
                }

                // A reading shown in another unit than the test's is rejected; Unit.None means no
                // display unit was reported and is accepted.
                if (currentWeightSample.DisplayUnit != Unit.None && currentWeightSample.DisplayUnit != Settings.MeasurementUnit)
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                }
                else if ((currentWeightSample.Reading == null || currentWeightSample.LoadRange != LoadRange.InRange)
                    && State != LinearityTestState.SwitchingMode)
                {
                    // A missing or out-of-range reading is an error, except while switching mode.
                    ErrorState = ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = ErrorState.NoError;
                    if (currentWeightSample.Reading != null)
                    {
                        var targetWeight = GetTargetWeight();
                        // The tolerance is 40% of the test weight, e.g. 80 g for a 200 g test
                        // weight, around the target from GetTargetWeight.
                        isInTargetLoadRange = currentWeightSample.Reading.IsInRange(targetWeight
                            , new Weight(Settings.TestWeight.Gram * 0.4M));
                    }
                }
            }

            switch (State)
            {
                case LinearityTestState.SettingsConfirmed:

                    if (request == AsyncRequest.ConfirmSettings)
                    {
                        // Confirmation restarts the result from the current settings and forgets
                        // any tracked tare.
                        LTestResult.Reset(Settings.MaxCapacity
                            , Settings.TestWeight, Settings.Tolerance, Settings.MeasurementUnit);
                        CurrentTareValue = Weight.Zero;
                        try
                        {
                            // The callback chooses the next state by whether the mode switch
                            // succeeded; on cancellation the case is left and the state stays as
                            // the callback last set it.
                            await BalanceModeManager.EnsureModeAsync(BalanceMode.User, state =>
                            {
                                State = state == BalanceModeManagerState.Succeeded
                                    ? LinearityTestState.AwaitingPanEmptyConfirmation
                                    : LinearityTestState.SwitchingModeFailure;
                            }, cancellationToken);
                        }
                        catch (OperationCanceledException) { break; }

                        // The host unit and record are set up only after a mode switch that was
                        // not cancelled; the state is then set to wait for the pan-empty
                        // confirmation.
                        HostUnit = await Balance.GetHostUnitAsync(cancellationToken);
                        await InitializeRecord(cancellationToken);
                        State = LinearityTestState.AwaitingPanEmptyConfirmation;
                    }
                    break;

                case LinearityTestState.AwaitingPanEmptyConfirmation:
                    if (request == AsyncRequest.ConfirmPanEmpty)
                    {
                        try
                        {
                            // The linked source lives in SubTaskCancellationToken, which
                            // TareAsync, ClearTareAsync and SetTareValueAsync read; it is
                            // cancelled along with the outer token and disposed when the block
                            // ends.
                            using (SubTaskCancellationToken = new CancellationTokenSource())
                            using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                            {
                                State = LinearityTestState.Zeroing;
                                await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);

                                // State is Zeroing by now, so the supplementary task moves on to
                                // AwaitingEmptyStability in the same pass.
                                await RunStateMachineSupplementaryTask(State, currentWeightSample, currentCellTemperature, isInTargetLoadRange, request, cancellationToken);
                            }
                        }
                        catch (Connector.ConnectorException)
                        {
                            // A connector failure ends the test with an error and is rethrown to
                            // the caller, whereas timeout and cancellation only end the test.
                            Result = ExecutorResult.Error;
                            State = LinearityTestState.ReadyToFinish;
                            throw;
                        }
                        catch (TimeoutException)
                        {
                            Result = ExecutorResult.Error;
                            State = LinearityTestState.ReadyToFinish;
                        }
                        catch (OperationCanceledException)
                        {
                            Result = ExecutorResult.Cancelled;
                            State = LinearityTestState.ReadyToFinish;
                        }
                    }
                    break;

                case LinearityTestState.ReadyToFinish:
                    if (request == AsyncRequest.Finish)
                    {
                        // The record is written only on an explicit Finish request, and only after
                        // that is the test marked finished.
                        await CreateRecord(cancellationToken);
                        State = LinearityTestState.Finished;
                    }
                    break;
                default:
                    // All other states are delegated, which lets subclasses extend the
                    // weight-driven part of the flow.
                    await RunStateMachineSupplementaryTask(State, currentWeightSample, currentCellTemperature, isInTargetLoadRange, request, cancellationToken);
                    break;
            }
        }

        /// <summary>
        /// Drives the weight-dependent states with the values computed by RunStateMachine: most
        /// states wait until the reading enters or leaves the target window, and stable readings
        /// are recorded once a take-weight request has moved the flow to a stability state.
        /// </summary>
        protected virtual async Task RunStateMachineSupplementaryTask(LinearityTestState state, IWeightSample currentWeightSample
                    , decimal? temperature, bool isInTargetLoadRange, AsyncRequest asyncRequest, CancellationToken cancellationToken)
        {
            switch (state)
            {
                case LinearityTestState.Zeroing:
                    // Zeroing has finished by the time this runs, so the state only advances.
                    State = LinearityTestState.AwaitingEmptyStability;
                    break;

                case LinearityTestState.AwaitingEmptyStability:
                    // Leaving the window means a load is on the pan, so the next load state is
                    // chosen from the current step; a stable reading inside it is recorded as the
                    // empty reading.
                    if (!isInTargetLoadRange)
                    {
                        State = GetNextLoadState();
                    }
                    else if (currentWeightSample.IsStable)
                    {
                        RecordWeight(currentWeightSample);
                        State = LinearityTestState.AwaitingTestWeightLoad;
                    }
                    break;

                case LinearityTestState.AwaitingTestWeightLoad:
                // Reaching the target window moves to the matching takeover request state, which
                // waits for the user's take-weight request.
                case LinearityTestState.AwaitingPreload:
                    if (isInTargetLoadRange)
                    {
                        State = GetNextAwaitWeightTakeOverState();
                    }
                    break;

                case LinearityTestState.AwaitingPreloadMove:
                    if (!isInTargetLoadRange)
                    {
                        State = GetNextLoadState();
                    }
                    break;

                // If the weight drifts out before the request arrives, the flow goes back to the
                // load state; with the request it waits for stability instead.
                case LinearityTestState.AwaitingTestWeightTakeoverRequest:
                case LinearityTestState.AwaitingPreloadWeightTakeoverRequest:
                    if (!isInTargetLoadRange)
                    {
                        State = GetNextLoadState();
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        State = GetNextAwaitingLoadStability();
                    }
                    break;

                // A stable reading is recorded straight away; an unstable one falls back to
                // waiting for stability, which records it once it settles.
                case LinearityTestState.AwaitingEmptyTakeoverRequest:
                    if (!isInTargetLoadRange)
                    {
                        State = LinearityTestState.AwaitingUnload;
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        if (currentWeightSample.IsStable)
                        {
                            RecordWeight(currentWeightSample);
                            State = LinearityTestState.AwaitingTestWeightLoad;
                        }
                        else
                        {
                            State = LinearityTestState.AwaitingEmptyStability;
                        }
                    }
                    break;

                case LinearityTestState.AwaitingUnload:
                    if (isInTargetLoadRange)
                    {
                        State = GetNextAwaitingLoadStability();
                    }
                    break;

                // After a stable preload, the balance is tared and the tare is read back into
                // CurrentTareValue, so later targets are net weights above the preload.
                case LinearityTestState.AwaitingPreloadStability:
                    if (isInTargetLoadRange && currentWeightSample.IsStable)
                    {
                        try
                        {
                            using (SubTaskCancellationToken = new CancellationTokenSource())
                            using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                            {
                                await TareAsync(SubTaskCancellationToken.Token);
                                CurrentTareValue = await GetTareValueAsync(SubTaskCancellationToken.Token);
                            }
                        }
                        catch (Connector.ConnectorException)
                        {
                            Result = ExecutorResult.Error;
                            State = LinearityTestState.ReadyToFinish;
                            throw;
                        }
                        catch (OperationCanceledException)
                        {
                            // Unlike zeroing, a cancelled tare marks TareFailed and is rethrown.
                            ErrorState = ErrorState.TareFailed;
                            Result = ExecutorResult.Cancelled;
                            State = LinearityTestState.ReadyToFinish;
                            throw;
                        }
                        State = LinearityTestState.TareAfterPreload;
                    }
                    break;

                case LinearityTestState.TareAfterPreload:
                    // Taken on the pass after taring, so the reading recorded for the preload step
                    // is the tared one, and WeightRange is set for the step that follows.
                    RecordWeight(currentWeightSample);
                    LTestResult.SetWeightRange();
                    State = GetNextLoadState();
                    break;

                case LinearityTestState.AwaitingTestWeightLoadStability:
                    if (isInTargetLoadRange && currentWeightSample.IsStable)
                    {
                        // After recording the test weight, the test goes on to the next preload
                        // move or, if all measurements are done, maps the outcome and waits for
                        // Finish.
                        RecordWeight(currentWeightSample);
                        if (!LTestResult.IsMeasurementFinished())
                        {
                            State = LinearityTestState.AwaitingPreloadMove;
                        }
                        else
                        {
                            Result = GetExecutorResult(LTestResult.TestResult);

                            State = LinearityTestState.ReadyToFinish;
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Uses SubTaskCancellationToken's token rather than its parameter, so it has to be called
        /// while that source is set, as in the using block above; the same holds for ClearTareAsync
        /// and SetTareValueAsync.
        /// </summary>
        protected virtual async Task TareAsync(CancellationToken cancellationToken)
        {
            await Balance.TareAsync(SubTaskCancellationToken.Token);
        }

        protected virtual async Task<Weight> GetTareValueAsync(CancellationToken cancellationToken) => await Balance.GetTareValueAsync(cancellationToken);

        protected virtual async Task ClearTareAsync(CancellationToken cancellationToken) => await Balance.ClearTareAsync(SubTaskCancellationToken.Token);

        protected virtual async Task SetTareValueAsync(CancellationToken cancellationToken, Weight tareWeight) => await Balance.SetTareValueAsync(SubTaskCancellationToken.Token, tareWeight);

        /// <summary>
        /// Converts the test result to the result layer, which will be the value of result property in the task provider.
        /// </summary>
        /// <returns>The executor result.</returns>
        /// <param name="testResult"> The result of the test.</param>
        protected ExecutorResult GetExecutorResult(TestResult testResult)
        {
            // Any TestResult not listed, such as one still being computed, maps to Busy.
            ExecutorResult result = ExecutorResult.Busy;
            switch (testResult)
            {
                case TestResult.Passed:
                    result = ExecutorResult.Passed;
                    break;
                case TestResult.Failed:
                    result = ExecutorResult.Failed;
                    break;
                case TestResult.InTolerance:
                    result = ExecutorResult.Passed;
                    break;
                case TestResult.OutOfTolerance:
                    result = ExecutorResult.Failed;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Undo is possible once at least one preload weight is stored, except while settings await
        /// confirmation.
        /// </summary>
        public override bool CanUndo()
        {
            if (State == LinearityTestState.AwaitingSettingsConfirmation)
            {
                return false;
            }

            return ((LinearityDifferentialTestResult)LinTestResult).PreloadWeightCount > 0;
        }

        /// <summary>
        /// One row per measurement is written, in the column order given by the six header keys.
        /// </summary>
        protected override void AppendMeasurementTable(FormattedResult result)
        {
            result.AppendTableHeader(new TableHeaderLinDiff() { Keys = new string[] { "Balance:Nr", "Balance:PreloadStep"
                        , "Balance:Preloadreading", "Balance:Testweightreading", "Balance:Deviation", "Balance:Timestamp" } });

            foreach (LinearityBaseTestMeasurement item in LinTestResult.TestMeasurements)
            {
                var linarityItem = (LinearityDifferentialTestMeasurement)item;

                // Timestamps are formatted with the general "G" pattern; a missing one shows the
                // not-available text.
                var time = Text.NA;
                if (item.Timestamp != null)
                {
                    time = item.Timestamp?.ToString("G");
                }

                result.AppendTableRow(new TableRowLinDiff() { Values = new string[] { item.Number.ToString(), FormatWeight(linarityItem.PreLoadStepWeight)
                        , FormatWeight(linarityItem.PreLoadWeight), FormatWeight(linarityItem.TestWeight), FormatWeight(linarityItem.DeviationAbs), time } });
            }
        }

        /// <summary>
        /// Clears the last measurement data, marks the test busy again and restores the state from
        /// what is left, then brings the balance tare in line with that state.
        /// </summary>
        protected virtual async Task UndoTask(CancellationToken cancellationToken)
        {
            LTestResult.Undo();
            Result = ExecutorResult.Busy;
            // With no preload weight in the current step, the flow restarts at the preload request
            // if nothing is finished, or waits for a preload otherwise; if a preload weight is
            // still stored, it waits for the empty takeover.
            State = ((LinearityDifferentialTestMeasurement)LTestResult.CurrentMeasurement).PreLoadWeight == null ?
                (LTestResult.CountMeasurementFinished() == 0 ? LinearityTestState.PreloadRequest : LinearityTestState.AwaitingPreload)
                : LinearityTestState.AwaitingEmptyTakeoverRequest;

            try
            {
                using (SubTaskCancellationToken = new CancellationTokenSource())
                using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                {
                    await UndoTare(cancellationToken);
                }
            }
            catch (Connector.ConnectorException)
            {
                Result = ExecutorResult.Error;
                State = LinearityTestState.ReadyToFinish;
                throw;
            }
            catch (OperationCanceledException)
            {
                ErrorState = ErrorState.TareFailed;
                Result = ExecutorResult.Cancelled;
                State = LinearityTestState.ReadyToFinish;
                throw;
            }
        }

        /// <summary>
        /// Acts only when the undo put the state back to AwaitingPreload; other states leave the
        /// tare untouched.
        /// </summary>
        private async Task UndoTare(CancellationToken cancellationToken)
        {
            if (State == LinearityTestState.AwaitingPreload)
            {
                // The tare is rebuilt from the test weights of the finished steps except the last:
                // with 3 finished steps and test weights of 100.0 g and 100.1 g in the first two,
                // the tare becomes 200.1 g.
                var numberLoadedPreloadDifferentialWeightsAfterTest = LTestResult.CountMeasurementFinished() - 1;
                // If one or more preload weights remain, the Tare have to be set to this value,
                // otherwise the CurrentPreloadWeight should be cleared.
                if (numberLoadedPreloadDifferentialWeightsAfterTest > 0)
                {
                    var grossAtSelectedPreloadStep = 0.0M;
                    for (var i = 0; i < numberLoadedPreloadDifferentialWeightsAfterTest; ++i)
                    {
                        grossAtSelectedPreloadStep += LTestResult.TestMeasurements[i].TestWeight.Gram;
                    }
                    var tareWeight = new Weight(grossAtSelectedPreloadStep);
                    try
                    {
                        await SetTareValueAsync(cancellationToken, tareWeight);
                        CurrentTareValue = tareWeight;
                    }
                    catch (Exception e)
                    {
                        new Logging.Logger().Error(e.Message);
                        throw;
                    }
                }
                else
                {
                    // With no remaining preload weights the tare is cleared, and the tracked value
                    // goes back to zero.
                    await ClearTareAsync(SubTaskCancellationToken.Token);
                    CurrentTareValue = Weight.Zero;
                }
            }
        }

        /// <summary>
        /// Gives the reading expected at the current step, relative to the tracked tare: the
        /// preload step weight minus the tare for a preload, plus the weight range for a test
        /// weight step.
        /// </summary>
        protected virtual Weight GetTargetWeight()
        {
            var targetWeight = Weight.Zero;
            try
            {
                // With HostUnit in grams, a 200 g preload step and a 200 g tare, a preload target
                // is 0 g and a test weight target with a 100 g range is 100 g.
                if (LTestResult.CountMeasurementFinished() > 0 && LTestResult.CurrentMeasurement?.StepState == EnumStepState.None)
                {
                    var normalizedCurrentTare = new Weight(CurrentTareValue.Gram, HostUnit);
                    targetWeight = new Weight(PreloadStepWeight.Gram - normalizedCurrentTare.Gram);
                }
                else if (LTestResult.CurrentMeasurement?.StepState == EnumStepState.InProgress)
                {
                    var tempCurrentTare = new Weight(CurrentTareValue.Gram, HostUnit);
                    targetWeight = new Weight(PreloadStepWeight.Gram - tempCurrentTare.Gram + LTestResult.WeightRange.Gram);
                }
            }
            catch
            {
                // Any failure, and any step state or count not covered above, leaves a target of
                // zero.
                targetWeight = Weight.Zero;
            }
            return targetWeight;
        }

        /// <summary>
        /// Chooses the next load state: a new preload if steps are finished, else the first test
        /// weight request; a test weight load while the step is in progress; otherwise unloading.
        /// </summary>
        protected virtual LinearityTestState GetNextLoadState()
        {
            var nextState = LinearityTestState.AwaitingUnload;

            switch (LTestResult.CurrentMeasurement.StepState)
            {
                case EnumStepState.None:
                    nextState = LTestResult.CountMeasurementFinished() > 0 ? LinearityTestState.AwaitingPreload : LinearityTestState.TestWeightRequest;
                    break;
                case EnumStepState.InProgress:
                    nextState = LinearityTestState.AwaitingTestWeightLoad;
                    break;
            }
            return nextState;
        }

        /// <summary>
        /// Same choice by step state as GetNextLoadState, applied to the takeover request states.
        /// </summary>
        protected virtual LinearityTestState GetNextAwaitWeightTakeOverState()
        {
            var nextState = LinearityTestState.AwaitingEmptyTakeoverRequest;

            switch (LTestResult.CurrentMeasurement.StepState)
            {
                case EnumStepState.None:
                    nextState = LTestResult.CountMeasurementFinished() > 0 ? LinearityTestState.AwaitingPreloadWeightTakeoverRequest : LinearityTestState.AwaitingTestWeightTakeoverRequest;
                    break;
                case EnumStepState.InProgress:
                    nextState = LinearityTestState.AwaitingTestWeightTakeoverRequest;
                    break;
            }

            return nextState;
        }

        /// <summary>
        /// Same choice by step state, applied to the stability wait states.
        /// </summary>
        protected virtual LinearityTestState GetNextAwaitingLoadStability()
        {
            var nextState = LinearityTestState.AwaitingEmptyStability;

            switch (LTestResult.CurrentMeasurement.StepState)
            {
                case EnumStepState.None:
                    nextState = LTestResult.CountMeasurementFinished() > 0 ? LinearityTestState.AwaitingPreloadStability : LinearityTestState.AwaitingTestWeightLoadStability;
                    break;
                case EnumStepState.InProgress:
                    nextState = LinearityTestState.AwaitingTestWeightLoadStability;
                    break;
            }

            return nextState;
        }

        /// <summary>
        /// A step without data takes the reading as its preload weight and a step in progress as
        /// its test weight; in any other step state the reading is dropped.
        /// </summary>
        protected virtual void RecordWeight(IWeightSample weightSample)
        {
            var linearityTestResult = (LinearityDifferentialTestResult)LTestResult;
            switch (linearityTestResult.CurrentMeasurement.StepState)
            {
                case EnumStepState.None:
                    linearityTestResult.SetPreloadWeightSample(weightSample);
                    break;
                case EnumStepState.InProgress:
                    linearityTestResult.SetTestWeightSample(weightSample);
                    break;
            }
        }
    }
}
