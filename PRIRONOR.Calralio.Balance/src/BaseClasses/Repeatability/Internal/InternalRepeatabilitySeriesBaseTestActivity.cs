/*
 * Runs a repeatability test with the balance's internal weight, split into a configured number of
 * series, as a state machine that advances at most one step on each pass of RunStateMachine. Each
 * pass takes the pending user request once, reads the current weight sample (except in
 * ReadyToFinish), derives ErrorState from it, and then moves State according to the request, the
 * sample and the timers. An optional start delay in hours is counted down by StartDelayTimer,
 * whose property changes refresh a display string. Each series is a result object that is both the
 * current ActivityTestResult and the last entry of SeriesResultsList. Within a series, unloaded
 * and loaded readings alternate until the result reports itself finished. CreateRecord then writes
 * the settings, one table and set of statistics per series, and the overall result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    /// <summary>
    /// Settings and result are the series-specific subtypes, created on demand, and every series is
    /// kept in SeriesResultsList.
    /// </summary>
    public class InternalRepeatabilitySeriesBaseTestActivity : InternalRepeatabilityBaseTestActivity
    {
        /// <summary>
        /// Backing field for the read-only wrapper, created on first access.
        /// </summary>
        private ReadOnlyObservableCollection<InternalRepeatabilitySeriesBaseResult> _readonlySeriesResultsList;
        /// <summary>
        /// When no settings exist yet, series settings are created, so the cast in the next
        /// property holds unless other code assigns settings of another type.
        /// </summary>
        public override RepeatabilityBaseSettings RepeatTestSettings => ActivityTestSettings ?? (ActivityTestSettings = new InternalRepeatabilitySeriesBaseSettings());
        public InternalRepeatabilitySeriesBaseSettings InternalRepeatabilitySeriesBaseTestSettings => (InternalRepeatabilitySeriesBaseSettings)RepeatTestSettings;
        /// <summary>
        /// The default result is numbered as series 1 and reads the unit from the settings, which
        /// creates the settings first if needed; CreateAddNewMeasurementResult replaces this object
        /// when a run starts.
        /// </summary>
        public override RepeatabilityBaseTestResult RepeatTestResult => ActivityTestResult ?? (ActivityTestResult = new InternalRepeatabilitySeriesBaseResult(1, InternalRepeatabilitySeriesBaseTestSettings.MeasurementUnit));

        public InternalRepeatabilitySeriesBaseResult InternalRepeatabilitySeriesBaseTestResult => (InternalRepeatabilitySeriesBaseResult)RepeatTestResult;

        /// <summary>
        /// The wrapper shows SeriesResultsList live, so series added or cleared later are visible
        /// through it without building a new wrapper.
        /// </summary>
        public ReadOnlyObservableCollection<InternalRepeatabilitySeriesBaseResult> ReadOnlySeriesResultsList => _readonlySeriesResultsList ?? (_readonlySeriesResultsList = new ReadOnlyObservableCollection<InternalRepeatabilitySeriesBaseResult>(SeriesResultsList));

        /// <summary>
        /// Hours of start delay, copied from the settings when the settings are confirmed.
        /// </summary>
        public int StartDelayHourCounter { get; set; }
        /// <summary>
        /// The remaining delay as TimeSpan text; for example, a 2-hour delay starts as "02:00:00".
        /// </summary>
        public string DelayTimeForDisplayString { get; set; }
        /// <summary>
        /// One entry per series in creation order; it is cleared when a new run starts and on
        /// Reset, and its last entry is the result that measurements are written to.
        /// </summary>
        public readonly ObservableCollection<InternalRepeatabilitySeriesBaseResult> SeriesResultsList = new ObservableCollection<InternalRepeatabilitySeriesBaseResult>();

        /// <summary>
        /// Converts the StartDelay hours into the timer's count of seconds; for example, 2 hours
        /// gives 7200.
        /// </summary>
        private const int secondsOneHour = 3600;

        /// <summary>
        /// Kept apart from the StabilizationTimer used for value release, so the delay countdown
        /// and the stabilization wait do not share a timer.
        /// </summary>
        private readonly StabilizationTimer StartDelayTimer = new StabilizationTimer();
        /// <summary>
        /// The remaining delay, lowered by one second for each Counter change.
        /// </summary>
        private TimeSpan _delayTimeSpan;

        public InternalRepeatabilitySeriesBaseTestActivity(PRIRONOR.Calralio.Record.IRecordService recordService, IBalance balance, IBalanceInfo balanceInfo, IBalanceModeManager balanceModeManager, ICore core, Weighing.IWeightProvider weightProvider, Specification.ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights) : base(recordService, balance, balanceInfo, balanceModeManager, core, weightProvider, testSpecificationProvider, builtInWeights)
        {
            // Without this subscription the countdown text would stay at its starting value.
            StartDelayTimer.PropertyChanged += _startDelayTimer_PropertyChanged;
        }

        /// <summary>
        /// Each Counter change takes one second off the remaining time; for a 1-hour delay the text
        /// goes from 01:00:00 to 00:59:59. IsFinished forces the text to 00:00:00 even if ticks
        /// were missed. DelayTimeForDisplayString is a plain auto-property with no notification of
        /// its own, so a change for State is raised after each update.
        /// </summary>
        private void _startDelayTimer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(StabilizationTimer.Counter):
                    _delayTimeSpan = _delayTimeSpan.Subtract(new TimeSpan(0, 0, 1));
                    DelayTimeForDisplayString = _delayTimeSpan.ToString();

                    break;
                case nameof(StabilizationTimer.IsFinished):
                    _delayTimeSpan = new TimeSpan(0, 0, 0);
                    DelayTimeForDisplayString = _delayTimeSpan.ToString();

                    break;
                // Other timer properties return here, so they raise no State change.
                default:
                    return;
            }

            RaisePropertyChanged(nameof(State));
        }

        /// <summary>
        /// Clears issues, marks the result as not performed, drops any error and ends the
        /// stabilization timer before a reset.
        /// </summary>
        protected override void PreResetInternal()
        {
            PendingIssueProvider.ClearIssues();
            Result = ExecutorResult.NotPerformed;
            ErrorState = ErrorState.NoError;
            StabilizationTimer.End();
        }

        //Test procedure
        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // The request is taken and cleared right away, so each request is acted on in this
            // pass at most; a request that the current state does not handle is dropped.
            var asyncRequest = AsyncReq;
            AsyncReq = AsyncRequest.None;
            
            
            IWeightSample currentWeightSample = null;
            var isWeightSampleStable = false;
            var loadRange = LoadRange.IsNotAvailable;
            // In ReadyToFinish no weight is read, so currentWeightSample stays null and ErrorState
            // keeps its last value.
            if (State != RepeatabilityState.ReadyToFinish)
            {
                currentWeightSample = await GetCurrentWeight(cancellationToken);
                loadRange = currentWeightSample.LoadRange;
                isWeightSampleStable = currentWeightSample.IsStable;

                // Checks run in priority order: a display unit other than None that differs from
                // the test unit gives WrongBalanceUnit, then overload gives
                // InternalWeightOverload, and only a non-null reading that is InRange gives
                // NoError. For example, a sample with LoadRange IsNotAvailable gives
                // NoValidWeight.
                if (currentWeightSample.DisplayUnit != Unit.None && currentWeightSample.DisplayUnit != RepeatTestSettings.MeasurementUnit)
                    ErrorState = ErrorState.WrongBalanceUnit;
                else
                {
                    if (loadRange == LoadRange.Overload)
                        ErrorState = ErrorState.InternalWeightOverload;
                    else
                    {
                        if (currentWeightSample.Reading != null && loadRange == LoadRange.InRange)
                            ErrorState = ErrorState.NoError;
                        else
                            ErrorState = ErrorState.NoValidWeight;
                    }
                }
            }

            switch (State)
            {
                case RepeatabilityState.SettingsConfirmed:
                    // The settings state only moves on an explicit ConfirmSettings request.
                    if (asyncRequest == AsyncRequest.ConfirmSettings)
                    {
                        await StartStatusRecord(cancellationToken);
                        if (InternalRepeatabilitySeriesBaseTestSettings.StartDelay > 0)
                        {
                            StartDelayHourCounter = InternalRepeatabilitySeriesBaseTestSettings.StartDelay;
                            // The count is given in seconds, the same unit as StabilizationTime;
                            // the display starts at the full delay, for example "03:00:00" for 3
                            // hours.
                            StartDelayTimer.Initialize(StartDelayHourCounter * secondsOneHour, 1000);
                            _delayTimeSpan = new TimeSpan(StartDelayHourCounter, 0, 0);
                            DelayTimeForDisplayString = _delayTimeSpan.ToString();
                            State = RepeatabilityState.BeginDelay;
                        }
                        else
                        {
                            // Passing true discards the series of any earlier run, so the new
                            // series is numbered 1.
                            CreateAddNewMeasurementResult(true);
                            State = RepeatabilityState.AwaitingPanEmptyConfirmation;
                        }
                    }
                    break;
                case RepeatabilityState.BeginDelay:
                    // No request is needed here; each pass only polls whether the countdown has
                    // finished.
                    if (StartDelayTimer.IsFinished)
                    {
                        CreateAddNewMeasurementResult(true);
                        State = RepeatabilityState.AwaitingPanEmptyConfirmation;
                    }
                    break;
                case RepeatabilityState.AwaitingPanEmptyConfirmation:
                    // Zeroing starts only once the user confirms that the pan is empty.
                    if (asyncRequest == AsyncRequest.ConfirmPanEmpty)
                    {
                        try
                        {
                            // The sub-source is stored in SubTaskCancellationToken, and cancelling
                            // the run's token cancels it too; both the source and the registration
                            // are disposed once zeroing ends.
                            using (SubTaskCancellationToken = new CancellationTokenSource())
                            using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                            {
                                // State shows Zeroing while the balance zeroes and becomes
                                // RepeatPoint only if zeroing completes without an exception.
                                State = RepeatabilityState.Zeroing;
                                await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                                State = RepeatabilityState.RepeatPoint;
                            }
                        }
                        catch (ConnectorException)
                        {
                            // A connector failure aborts the test and is rethrown to the caller
                            // after the state is set to ReadyToFinish.
                            Result = ExecutorResult.Aborted;
                            State = RepeatabilityState.ReadyToFinish;
                            throw;
                        }
                        catch (TimeoutException)
                        {
                            // A timeout is recorded on the series result as Timeout and ends the
                            // test as aborted without rethrowing.
                            InternalRepeatabilitySeriesBaseTestResult.TestResult = TestResult.Timeout;
                            Result = ExecutorResult.Aborted;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancellation of zeroing ends the test as cancelled without
                            // rethrowing.
                            Result = ExecutorResult.Cancelled;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                    }
                    break;
                case RepeatabilityState.RepeatPoint:
                    // Each series starts with an unloaded reading; loading follows only after
                    // TakingMeasurementUnloaded.
                    State = RepeatabilityState.AwaitingUnloadInternalWeightStability;
                    break;
                case RepeatabilityState.AwaitingInternalWeightLoad:
                    // While the sample shows any error, the state waits, and loading is tried
                    // again on a later pass.
                    if (ErrorState == ErrorState.NoError)
                    {
                        await LoadInternalWeight(cancellationToken);
                        State = RepeatabilityState.AwaitingInternalWeightLoaded;
                    }
                    break;
                case RepeatabilityState.AwaitingInternalWeightLoaded:
                    // NoValidWeight is accepted as well as NoError, so a reading that is not yet
                    // in range does not hold up the move to the stability wait.
                    if (ErrorState == ErrorState.NoError || ErrorState == ErrorState.NoValidWeight)
                    {
                        if (loadRange == LoadRange.Overload)
                            State = RepeatabilityState.InternalWeightLoadOverload;
                        else
                        {
                            // Fixed value release waits a set stabilization time and then for the
                            // user's TakeWeight request; otherwise the first stable reading is
                            // used.
                            if (InternalRepeatTestSettings.ValueRelease == EValueRelease.Fixed)
                            {
                                StabilizationTimer.Initialize(InternalRepeatTestSettings.StabilizationTime, 1000);
                                State = RepeatabilityState.AwaitingTestWeightLoadStabilityTimer;
                            }
                            else
                                State = RepeatabilityState.AwaitingTestWeightLoadStability;
                        }
                    }
                    break;
                case RepeatabilityState.AwaitingTestWeightLoadStabilityTimer:
                    // An error pauses the timer and keeps the state, so the wait resumes once
                    // readings are valid again.
                    if (ErrorState != ErrorState.NoError)
                    {
                        StabilizationTimer.Stop();
                    }
                    else
                    {
                        // Start is called on every pass until the timer reports finished.
                        if (!StabilizationTimer.IsFinished)
                            StabilizationTimer.Start();
                        // A reading that leaves the InRange band stops the timer and goes to the
                        // overload state.
                        if (loadRange != LoadRange.InRange)
                        {
                            StabilizationTimer.Stop();
                            State = RepeatabilityState.InternalWeightLoadOverload;
                        }
                        else if (asyncRequest == AsyncRequest.TakeWeight)
                            State = RepeatabilityState.TakingMeasurement;
                    }

                    break;
                case RepeatabilityState.AwaitingTestWeightLoadStability:
                    if (ErrorState == ErrorState.NoError)
                    {
                        // With automatic release the first stable InRange sample triggers the
                        // measurement, with no user request.
                        if (loadRange != LoadRange.InRange)
                            State = RepeatabilityState.InternalWeightLoadOverload;
                        else if (isWeightSampleStable)
                            State = RepeatabilityState.TakingMeasurement;
                    }
                    break;
                case RepeatabilityState.TakingMeasurement:
                    // The sample stored is the one read at the start of this pass, as the loaded
                    // reading of the current measurement.
                    StabilizationTimer.End();
                    ((InternalRepeatabilitySeriesBaseResult)RepeatTestResult).SetTestWeightSample(currentWeightSample);
                    // The test ends right after a loaded reading only if the current result is
                    // finished and it is the last series; otherwise the weight is unloaded.
                    if (InternalRepeatabilitySeriesBaseTestResult.IsMeasurementFinished() && SeriesResultsList.Count == InternalRepeatabilitySeriesBaseTestSettings.NumberOfSeries)
                    {
                        // Ok only if every series passed; for example, 3 series with one failed
                        // give Error.
                        Result = SeriesResultsList.All(x => x.TestResult == TestResult.Passed) ? ExecutorResult.Ok : ExecutorResult.Error;
                        State = RepeatabilityState.ReadyToFinish;
                    }
                    else
                        State = RepeatabilityState.AwaitingInternalWeightUnload;
                    break;
                case RepeatabilityState.InternalWeightLoadOverload:
                    // While the current series holds exactly one measurement, an overload ends the
                    // test with an error instead of waiting for recovery.
                    if (RepeatTestResult.ReadOnlyTestMeasurements.Count == 1 && loadRange == LoadRange.Overload)
                    {
                        ErrorState = ErrorState.InternalWeightOverload;
                        Result = ExecutorResult.Error;
                        State = RepeatabilityState.ReadyToFinish;
                    }
                    else if (loadRange == LoadRange.InRange)
                    {
                        if (InternalRepeatTestSettings.ValueRelease == EValueRelease.Automatic)
                            State = RepeatabilityState.AwaitingInternalWeightLoaded;
                        else
                        {
                            // An unfinished timer resumes its remaining time, while a finished one
                            // is restarted with the full stabilization time.
                            if (!StabilizationTimer.IsFinished)
                                StabilizationTimer.Start();
                            else
                                StabilizationTimer.Initialize(InternalRepeatTestSettings.StabilizationTime, 1000);
                            State = RepeatabilityState.AwaitingTestWeightLoadStabilityTimer;
                        }
                    }
                    break;
                case RepeatabilityState.InternalWeightUnloadOverload:
                    // Unlike the load case, there is no path to end the test here; the state waits
                    // until the reading is error-free and in range.
                    if (ErrorState == ErrorState.NoError && loadRange == LoadRange.InRange)
                    {
                        if (InternalRepeatTestSettings.ValueRelease == EValueRelease.Automatic)
                            State = RepeatabilityState.AwaitingUnloadInternalWeightStability;
                        else
                        {
                            // The timer resumes or restarts by the same rule as after a load
                            // overload.
                            if (!StabilizationTimer.IsFinished)
                                StabilizationTimer.Start();
                            else
                                StabilizationTimer.Initialize(InternalRepeatTestSettings.StabilizationTime, 1000);
                            State = RepeatabilityState.AwaitingUnloadInternalWeightStabilityTimer;
                        }
                    }
                    break;
                case RepeatabilityState.AwaitingInternalWeightUnload:
                    // Unloading waits for an error-free sample, as loading does.
                    if (ErrorState == ErrorState.NoError)
                    {
                        await UnloadInternalWeight(cancellationToken);
                        State = RepeatabilityState.AwaitingInternalWeightUnloaded;
                    }
                    break;
                case RepeatabilityState.AwaitingInternalWeightUnloaded:
                    if (ErrorState == ErrorState.NoError)
                    {
                        // After unloading, any reading that is not InRange goes to the unload
                        // overload state.
                        if (loadRange != LoadRange.InRange)
                            State = RepeatabilityState.InternalWeightUnloadOverload;
                        else
                        {
                            if (InternalRepeatTestSettings.ValueRelease == EValueRelease.Automatic)
                                State = RepeatabilityState.AwaitingUnloadInternalWeightStability;
                            else
                            {
                                // After a normal unload the stabilization time always starts in
                                // full.
                                StabilizationTimer.Initialize(InternalRepeatTestSettings.StabilizationTime, 1000);
                                State = RepeatabilityState.AwaitingUnloadInternalWeightStabilityTimer;
                            }
                        }
                    }
                    break;
                case RepeatabilityState.AwaitingUnloadInternalWeightStabilityTimer:
                    // Same timer handling as the loaded wait, but it leads to the unloaded
                    // reading.
                    if (ErrorState != ErrorState.NoError)
                    {
                        StabilizationTimer.Stop();
                    }
                    else
                    {
                        if (!StabilizationTimer.IsFinished)
                            StabilizationTimer.Start();
                        if (loadRange != LoadRange.InRange)
                        {
                            StabilizationTimer.Stop();
                            State = RepeatabilityState.InternalWeightUnloadOverload;
                        }
                        else if (asyncRequest == AsyncRequest.TakeWeight)
                            State = RepeatabilityState.TakingMeasurementUnloaded;
                    }

                    break;
                case RepeatabilityState.AwaitingUnloadInternalWeightStability:

                    // With automatic release the first stable InRange sample is taken as the
                    // unloaded reading.
                    if (ErrorState == ErrorState.NoError)
                    {
                        if (loadRange != LoadRange.InRange)
                            State = RepeatabilityState.InternalWeightUnloadOverload;
                        else if (isWeightSampleStable)
                            State = RepeatabilityState.TakingMeasurementUnloaded;
                    }
                    break;
                case RepeatabilityState.TakingMeasurementUnloaded:
                    StabilizationTimer.End();
                    // The finished check is made before the sample is stored, so once a series is
                    // finished the unloaded reading that follows is not written to it.
                    if (InternalRepeatabilitySeriesBaseTestResult.IsMeasurementFinished())
                    {
                        // Ok only if every series passed, as in the loaded case.
                        if (SeriesResultsList.Count == InternalRepeatabilitySeriesBaseTestSettings.NumberOfSeries)
                        {
                            Result = SeriesResultsList.All(x => x.TestResult == TestResult.Passed) ? ExecutorResult.Ok : ExecutorResult.Error;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                        else
                        {
                            // The next series is numbered one above the current count, and it
                            // starts again with an unloaded reading.
                            CreateAddNewMeasurementResult();
                            State = RepeatabilityState.RepeatPoint;
                        }
                    }
                    else
                    {
                        // The empty-pan reading is stored, and the internal weight is loaded next.
                        InternalRepeatabilitySeriesBaseTestResult.SetWithoutWeightSample(currentWeightSample);
                        State = RepeatabilityState.AwaitingInternalWeightLoad;
                    }
                    break;
                case RepeatabilityState.CheckIfFinished:
                    // Makes the same final check as TakingMeasurement but stores no sample.
                    if (SeriesResultsList.Count == InternalRepeatabilitySeriesBaseTestSettings.NumberOfSeries)
                    {
                        Result = SeriesResultsList.All(x => x.TestResult == TestResult.Passed) ? ExecutorResult.Ok : ExecutorResult.Error;
                        State = RepeatabilityState.ReadyToFinish;
                    }
                    else
                        State = RepeatabilityState.AwaitingInternalWeightUnload;
                    break;
                case RepeatabilityState.ReadyToFinish:
                    // The test stays in ReadyToFinish until the user sends Finish.
                    if (asyncRequest == AsyncRequest.Finish)
                        State = RepeatabilityState.Finished;
                    break;
                // Other states, such as Zeroing or Finished, are left unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// The new result is assigned to ActivityTestResult before Reset is called, because Reset
        /// and SetNextMeasurement are reached through the property that reads ActivityTestResult.
        /// Its number is the list count plus one, so with two series present the new one is 3, or 1
        /// after a clear.
        /// </summary>
        private void CreateAddNewMeasurementResult(bool clearResults = false)
        {
            if (clearResults)
                SeriesResultsList.Clear();
            ActivityTestResult = new InternalRepeatabilitySeriesBaseResult(SeriesResultsList.Count + 1, InternalRepeatabilitySeriesBaseTestSettings.MeasurementUnit);
            InternalRepeatabilitySeriesBaseTestResult.Reset(RepeatTestSettings.Tolerance, RepeatTestSettings.MeasurementUnit, InternalRepeatTestSettings.NumberOfPretestsRequested,
                                                            InternalRepeatTestSettings.NumberOfTestsRequested);
            InternalRepeatabilitySeriesBaseTestResult.SetNextMeasurement();
            SeriesResultsList.Add(InternalRepeatabilitySeriesBaseTestResult);
        }

        /// <summary>
        /// On top of the base reset, this discards all series and stops the start-delay countdown.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            SeriesResultsList.Clear();
            StartDelayTimer.End();
        }

        /// <summary>
        /// The delay countdown is ended before the base cancel runs.
        /// </summary>
        protected override Task OnCancelAsync()
        {
            StartDelayTimer.End();
            return base.OnCancelAsync();
        }

        /// <summary>
        /// Parts are appended in a fixed order: start statuses, end statuses read from the balance,
        /// then the settings, the per-series results and the overall result. Any exception while
        /// building them is caught and dropped, and FinishRecord still runs.
        /// </summary>
        protected override async Task CreateRecord(CancellationToken cancellationToken)
        {
            try
            {
                // The record is named after the runtime type, so a derived activity records under
                // its own name.
                RecordService.StartRecord(GetType().FullName);
                RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
                RecordService.AppendPart(BalanceStartStatus);
                RecordService.AppendPart(AdjustmentStartStatus);
                RecordService.AppendPart(await Balance.GetBalanceStatusAtEndAsync(cancellationToken));
                RecordService.AppendPart(await Balance.GetAdjustmentStatusAtEndAsync(cancellationToken));

                var testResult = new PRIRONOR.Calralio.Record.FormattedResult();
                testResult.AppendTitle(new Title { Key = Properties.Activities.Balance_TestSettingsTitle });
                testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_NumberOfPretests, Value = InternalRepeatTestSettings.NumberOfPretestsRequested.ToString() });
                testResult.AppendParameter(new TranslatableParameter { Key = Properties.Activities.Balance_InternalWeights, Value = InternalRepeatTestSettings.InternalWeightsSelection.GetKey() });
                testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_NumberOfTests, Value = InternalRepeatTestSettings.NumberOfTestsRequested.ToString() });
                testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_NumberOfSeries, Value = InternalRepeatabilitySeriesBaseTestSettings.NumberOfSeries.ToString() });
                testResult.AppendParameter(new Parameter { Key = "Balance:Startdelayh", Value = InternalRepeatabilitySeriesBaseTestSettings.StartDelay.ToString() });
                testResult.AppendParameter(new TranslatableParameter { Key = Properties.Activities.Balance_ValueRelease, Value = InternalRepeatTestSettings.ValueRelease.GetKey() });
                // The value carries its unit text, for example "10" followed by the localized
                // seconds unit.
                testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_StabilizationTime, Value = $"{InternalRepeatTestSettings.StabilizationTime} {Properties.Text.SecondUnit}" });
                testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_RemarksTitle, Value = InternalRepeatTestSettings.SettingsRemarks });
                testResult.AppendTitle(new Title { Key = Properties.Activities.Balance_MeasurementResults });

                // Each series adds a title, a measurement table, a results title and its
                // statistics.
                foreach (var result in ReadOnlySeriesResultsList)
                {
                    // The title text is the translated resource followed by the series number, for
                    // example the translated text plus " 2" for the second series.
                    string localizedString = LocalizationManager.Translate(Properties.Activities.Balance_MeasurementResultsSeries) + " " + result.SeriesNumber;
                    testResult.AppendTitle(new Title { Key = localizedString });
                    testResult.AppendTableHeader(new TableHeader { Keys = new[] { Properties.Activities.Balance_Measurement, Properties.Activities.Balance_WithoutTestWeight, Properties.Activities.Balance_WithTestWeight, Properties.Activities.Balance_Deviation, Properties.Activities.Balance_Timestamp } });
                    foreach (
                        var repeatabilityBaseMeasurement in
                        result.ReadOnlyTestMeasurements)
                    {
                        // One row per measurement; a missing empty-pan or loaded weighing passes a
                        // null reading to FormatWeight through the null-conditional access.
                        testResult.AppendTableRow(new TableRow
                        {
                            Values =
                                new[]
                                    {
                                        repeatabilityBaseMeasurement.SampleId,
                                        FormatWeight(repeatabilityBaseMeasurement
                                            .EmptyPanWeighing
                                            ?.Reading),
                                        FormatWeight(repeatabilityBaseMeasurement
                                            .TestWeightWeighing
                                            ?.Reading),
                                        FormatWeight(repeatabilityBaseMeasurement
                                                     .Deviation),
                                        repeatabilityBaseMeasurement.Timestamp.ToString()
                                    }
                        });
                    }

                    localizedString = LocalizationManager.Translate(Properties.Activities.Balance_ResultsSeries) + " " + result.SeriesNumber;

                    testResult.AppendTitle(new Title { Key = localizedString });
                    testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_Mean, Value = FormatWeight(result.MeanDeviation) });
                    testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_Min, Value = FormatWeight(result.MinDeviation) });
                    testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_Max, Value = FormatWeight(result.MaxDeviation) });
                    testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_StandardDeviation, Value = FormatWeight(result.StandardDeviation) });
                    // The same tolerance from the settings is repeated for every series.
                    testResult.AppendParameter(new Parameter { Key = Properties.Activities.Balance_Tolerance, Value = FormatWeight(RepeatTestSettings.Tolerance) });
                    testResult.AppendParameter(new TranslatableParameter { Key = Properties.Activities.Balance_TestResult, Value = result.TestResult.GetKey() });
                }

                testResult.AppendTitle(new Title { Key = Properties.Activities.Balance_OverallResultsTitle });
                // The overall result comes from Result, which holds Ok, Error, Aborted, Cancelled
                // or whatever else it was last set to.
                testResult.AppendParameter(new TranslatableParameter { Key = Properties.Activities.Balance_TestResult, Value = Result.GetKey() });

                RecordService.AppendPart(testResult);
            }
            catch
            {
            }
            // FinishRecord is outside the try block, so it runs even when building a part has
            // failed.
            RecordService.FinishRecord();
        }
    }
}
