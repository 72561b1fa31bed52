/*
 * Runs an ABA repeatability test on a balance, using its built-in weights as the test load, as a
 * polling state machine. Activation switches the balance to service mode and reads how many
 * built-in weights it has. RunAsync then ticks RunStateMachine every 200 ms, and each tick takes
 * the pending AsyncReq and samples the weight. The test zeroes the balance, loads the built-in
 * weight, takes a reading after a stabilization countdown, unloads and repeats, and moves to a new
 * series when one finishes. SeriesResultsList holds one result per series, and its last entry is
 * the one being filled. On finish or repeat a record is written, plus a customer report section
 * when a handler was supplied; the built-in weights are removed when the run ends.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Converter;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal
{
    /// <summary>
    /// Adds built-in weight handling and a multi-series result list to the ABA repeatability
    /// activity; subclasses can override the overload and no-valid-weight handlers below.
    /// </summary>
    public abstract class InternalRepeatabilityAbaBaseTestActivity : RepeatabilityAbaBaseTestActivity
    {
        /// <summary>
        /// The stabilization countdown ticks once a second.
        /// </summary>
        private const int c_oneSecondStep = 1000;

        /// <summary>
        /// Used to count, apply and remove the built-in weights; the constructor rejects null, so
        /// it is never null afterwards.
        /// </summary>
        private readonly IBuiltInWeights _builtInWeights;
        /// <summary>
        /// The state to return to once the reading becomes valid again. It is set only from
        /// AwaitingTestWeightTakeoverRequest, so that is the only value it ever holds, and
        /// HandleAwaitingTestWeightTakeoverRequestNoValidWeight restores it.
        /// </summary>
        private RepeatabilityState _currentStateDuringOverload;

        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        /// <summary>
        /// True only when a handler was passed in. Every use of _customerReportFileHandler sits
        /// behind this flag, so a null handler is never called.
        /// </summary>
        private readonly bool _needsCustomerReportEntry;

        public override string Name
        {
            get { return Text.RepeatabilityABAintMCTestTitle; }
        }

        /// <summary>
        /// Creates the default settings the first time they are needed, when ActivityTestSettings
        /// is null. The cast in IntAbaTestSettings throws InvalidCastException if
        /// ActivityTestSettings holds settings of another type.
        /// </summary>
        public override RepeatabilityBaseSettings RepeatTestSettings
        {
            get
            {
                return ActivityTestSettings ??
                       (ActivityTestSettings = new InternalRepeatabilityAbaTestSettings());
            }
        }

        public InternalRepeatabilityAbaBaseTestSettings IntAbaTestSettings
        {
            get
            {
                return (InternalRepeatabilityAbaBaseTestSettings) RepeatTestSettings;
            }
        }

        /// <summary>
        /// The current series is always the last list entry. If the list is empty, series 1 is
        /// created first, so the getter never returns null. For example, with series 1 and 2 in the
        /// list it returns series 2.
        /// </summary>
        public override RepeatabilityBaseTestResult RepeatTestResult
        {
            get
            {
                if (SeriesResultsList.Count == 0)
                {
                    SeriesResultsList.Add(CreateNewInternalRepeatabilityAbaTestResult());
                }

                return SeriesResultsList.Last();
            }
        }

        /// <summary>
        /// Stored in the settings object, not in a field. The setter raises PropertyChanged only
        /// when the value really changes. A value of 1 makes LoadInternalWeight apply all weights
        /// whatever the selection is.
        /// </summary>
        public int NumberOfBalanceInternalWeights
        {
            get { return IntAbaTestSettings.NumberOfBalanceInternalWeights; }
            protected set
            {
                if (value == IntAbaTestSettings.NumberOfBalanceInternalWeights)
                {
                    return;
                }
                IntAbaTestSettings.NumberOfBalanceInternalWeights = value;
                RaisePropertyChanged("NumberOfBalanceInternalWeights");
            }
        }

        /// <summary>
        /// Each entry's series number is its position plus one at creation. TakingMeasurement
        /// appends entries, and PreResetInternal clears the list and seeds series 1 again.
        /// </summary>
        public ObservableCollection<InternalRepeatabilityAbaTestResult> SeriesResultsList =
            new ObservableCollection<InternalRepeatabilityAbaTestResult>();

        /// <summary>
        /// Static, so all instances share one logger; only CreateRecord uses it, to log
        /// record-building failures.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        #region constructor
        /// <summary>
        /// customerReportFileHandler is optional. Without it no customer report entries are
        /// written, either on completion or on cancel.
        /// </summary>
        public InternalRepeatabilityAbaBaseTestActivity(IRecordService recordService, IBalance balance,
            IBalanceModeManager balanceModeManager, IBalanceInfo balanceInfo, ICore core,
            IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider,
            IBuiltInWeights builtInWeights, ICustomerReportFileHandler customerReportFileHandler=null)
            : base(recordService, balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider)
        {
            if (builtInWeights == null)
            {
                throw new ArgumentNullException("builtInWeights");
            }
            _builtInWeights = builtInWeights;

            _needsCustomerReportEntry = customerReportFileHandler != null;
            _customerReportFileHandler = customerReportFileHandler;
        }
        #endregion


        #region methods

        #region RepeatActivity

        /// <summary>
        /// The mode switch runs only for approved models and only when the test is not already
        /// Finished. Canceling during the switch marks the result Canceled and Finished, which then
        /// skips both steps below. Otherwise State becomes AwaitingSettingsConfirmation, replacing
        /// whatever SettingBalanceMode or BalanceError state the mode callback left.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);

            if (IsApprovedModel && State != RepeatabilityState.Finished)
            {
                try
                {
                    await SwitchBalanceMode(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    Result = ExecutorResult.Canceled;
                    State = RepeatabilityState.Finished;
                }
            }
            // Settings confirmation is requested again after activation unless the state is
            // Finished. The number of built-in weights is read only if the state is not Finished.
            if (State != RepeatabilityState.Finished)
                State = RepeatabilityState.AwaitingSettingsConfirmation;

            if (State != RepeatabilityState.Finished)
            {
                NumberOfBalanceInternalWeights = await _builtInWeights.GetNumberOfWeights(cancellationToken);
            }
        }

        /// <summary>
        /// The callback maps the mode manager's progress onto State. An Error report shows
        /// BalanceError, and any other report shows SettingBalanceMode.
        /// </summary>
        protected override async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            await BalanceModeManager.EnsureModeAsync(BalanceMode.Service, state =>
            {
                State = state == BalanceModeManagerState.Error
                    ? RepeatabilityState.BalanceError
                    : RepeatabilityState.SettingBalanceMode;
            },
            cancellationToken);
        }

        /// <summary>
        /// Declared async void, so Reset returns as soon as ResetInternal has run and the unload
        /// continues in the background. Any unload failure is swallowed, and the unload uses the
        /// activity-wide CancellationTokenSource token.
        /// </summary>
        private async void ResetInternalAndUnloadInternalWeight()
        {
            ResetInternal();

            try
            {
                await UnloadInternalWeight(CancellationTokenSource.Token);
            }
            catch
            {
            }
            
        }

        /// <summary>
        /// Polls the state machine until the test is Finished or a Reset or Repeat request arrives.
        /// Finished writes a record and raises Completed. Reset restores the default settings
        /// without a record. Repeat writes a record first, then reseeds the series and waits for
        /// settings confirmation again.
        /// </summary>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = RepeatabilityState.SettingsConfirmed;
            try
            {
                // RunStateMachine clears AsyncReq at the start of each tick. So Reset or Repeat
                // stops the loop only when it arrives after that clearing, during the tick or the
                // 200 ms delay; one set just before a tick is consumed and ignored by the switch.
                while (State != RepeatabilityState.Finished && (AsyncReq != AsyncRequest.Reset && AsyncReq != AsyncRequest.Repeat))
                {
                    await RunStateMachine(cancellationToken);
                    await Task.Delay(200, cancellationToken);
                }

                // The return skips the unload below, but the finally block still removes the
                // built-in weights.
                if (State == RepeatabilityState.Finished)
                {
                    await CreateRecord(cancellationToken);
                    RaiseCompleted();
                    return;
                }

                if (AsyncReq == AsyncRequest.Reset)
                {
                    State = RepeatabilityState.FinishedForReset;
                    // Reset, unlike Repeat, throws away the user's settings, so the next
                    // confirmation starts from the defaults.
                    RepeatTestSettings.ResetToDefaults();

                }
                else if (AsyncReq == AsyncRequest.Repeat)
                {
                    await CreateRecord(cancellationToken);
                }

                // Reseeds SeriesResultsList with a fresh series 1 before the weight is removed, so
                // the next run starts numbering from one.
                PreResetInternal();
                await UnloadInternalWeight(CancellationTokenSource.Token);
                State = RepeatabilityState.AwaitingSettingsConfirmation;

            }
            catch (Exception ex)
            {
                // Any failure, including one already marked as Error or Failed by the handlers
                // below, ends as Canceled with the activity back at AwaitingSettingsConfirmation,
                // and the exception is rethrown. InstrumentBusy is shown only for failures that
                // are neither cancellation nor connector errors.
                Result = ExecutorResult.Canceled;
                ResetInternal();
                State = RepeatabilityState.AwaitingSettingsConfirmation;

                if (!(ex is OperationCanceledException) && !(ex is ConnectorException))
                {
                    ErrorState = ErrorState.InstrumentBusy;
                }
                throw;
            }
            finally
            {
                // Removes the built-in weights with CancellationToken.None, so a canceled run
                // still unloads. This happens only while the core is connected. Failures are
                // ignored so that they cannot replace the exception already propagating from the
                // try block.
                if (Core.CoreState == CoreState.Connected)
                {
                    try
                    {
                        await _builtInWeights.ApplyWeight(CancellationToken.None, BuiltInWeight.None);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// One tick. The pending request is read and cleared at once, so each request acts on at
        /// most one tick. Undo is handled before the balance is sampled, so the switch sees the
        /// state Undo left behind.
        /// </summary>
        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            AsyncRequest asyncReq = AsyncReq;
            AsyncReq = AsyncRequest.None;
            if (asyncReq == AsyncRequest.Undo)
            {
                RunStateMachine_Undo();
            }

            IWeightSample currentWeightSample = null;
            bool isInZeroRange = false;
            bool isInUnloadRange = false;
            LoadRange loadRange = LoadRange.IsNotAvailable;
            decimal? currentWeightTemperature = null;

            // In ReadyToFinish the balance is not read, so a Finish request is accepted even when
            // the balance cannot be reached.
            if (State != RepeatabilityState.ReadyToFinish)
            {
                currentWeightSample = await WeightProvider.GetCurrentWeight(cancellationToken);
                loadRange = currentWeightSample.LoadRange;
                currentWeightTemperature = await Balance.GetLoadCellTemperature(cancellationToken);

                // A wrong display unit takes priority over an invalid reading, and Unit.None does
                // not count as a mismatch. The zero and unload flags are computed only when
                // ErrorState ends up NoError, so they stay false for any invalid sample.
                if (currentWeightSample.DisplayUnit != Unit.None &&
                    currentWeightSample.DisplayUnit != RepeatTestSettings.MeasurementUnit)
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                }
                else if((currentWeightSample.Reading==null) || (loadRange != LoadRange.InWeighingRange) )
                {
                    ErrorState = ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = ErrorState.NoError;

                    if (currentWeightSample.Reading != null)
                    {
                        // The zero window runs from zero to 10 % of the test weight. For example,
                        // a 200 g test weight gives a window up to 20 g.
                        isInZeroRange =
                            currentWeightSample.Reading.IsInRange(Weight.Zero,
                                new Weight(RepeatTestSettings.TestWeight.Gram*0.1M));
                        // True when the reading is below the configured unload limit;
                        // AwaitingInternalWeightUnloaded uses it to decide that the weight is off.
                        isInUnloadRange = currentWeightSample.Reading < IntAbaTestSettings.UnloadRange;
                    }
                }
            }

            switch (State)
            {
                case RepeatabilityState.SettingsConfirmed:
                    if (asyncReq == AsyncRequest.ConfirmSettings)
                    {
                        // Prepares the current series for the configured counts before the start
                        // status is recorded. Only then does the state ask for the empty pan.
                        RepAbaTestResult.Reset(RepeatTestSettings.TestWeight, IntAbaTestSettings.ToleranceAba, RepeatTestSettings.MeasurementUnit, IntAbaTestSettings.NumberOfPretestsRequested, IntAbaTestSettings.NumberOfTestsRequested);
                        await StartStatusRecord(cancellationToken);
                        State = RepeatabilityState.AwaitingPanEmptyConfirmation;
                    }
                    break;

                case RepeatabilityState.AwaitingPanEmptyConfirmation:
                    if (asyncReq == AsyncRequest.ConfirmPanEmpty)
                    {
                        try
                        {
                            // A fresh source whose Cancel is hooked to the run token, so canceling
                            // the run also cancels zeroing. The registration and the source are
                            // disposed once zeroing ends.
                            using (SubTaskCancellationToken = new CancellationTokenSource())
                            {
                                State = RepeatabilityState.Zeroing;

                                using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                                    await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);

                                State = RepeatabilityState.AwaitingEmptyStability;
                                // Zeroing succeeded, so the first measurement slot is opened
                                // before waiting for a stable empty pan.
                                RepAbaTestResult.SetNextMeasurement();
                            }
                        }
                        catch (ConnectorException)
                        {
                            ((InternalRepeatabilityAbaTestResult) RepeatTestResult).SetTimeoutError();
                            Result = ExecutorResult.Error;
                            State = RepeatabilityState.ReadyToFinish;
                            // Only the connector failure is rethrown, which sends it through
                            // RunAsync's catch. Timeout and cancel below stay in ReadyToFinish and
                            // wait for Finish; if the run token itself was canceled, the next
                            // Task.Delay in RunAsync throws anyway.
                            throw;
                        }
                        catch (TimeoutException)
                        {
                            ((InternalRepeatabilityAbaTestResult) RepeatTestResult).SetTimeoutError();
                            Result = ExecutorResult.Error;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                        catch (OperationCanceledException)
                        {
                            ((InternalRepeatabilityAbaTestResult) RepeatTestResult).SetCanceledError();
                            Result = ExecutorResult.Canceled;
                            State = RepeatabilityState.ReadyToFinish;
                        }

                    }
                    break;

                case RepeatabilityState.AwaitingEmptyStability:
                    // The pan must be both inside the zero window and stable. Because
                    // isInZeroRange is false for invalid samples, an invalid reading keeps the
                    // state waiting.
                    if (isInZeroRange && currentWeightSample.IsStable)
                    {
                        State = RepeatabilityState.AwaitingInternalWeightLoad;
                    }

                    break;

                case RepeatabilityState.AwaitingInternalWeightLoad:
                    // The weight is loaded only on a valid reading. The next tick then samples the
                    // loaded balance in AwaitingInternalWeightLoaded.
                    if (ErrorState == ErrorState.NoError)
                    {
                        await LoadInternalWeight(cancellationToken);
                        State = RepeatabilityState.AwaitingInternalWeightLoaded;
                    }

                    break;

                case RepeatabilityState.AwaitingInternalWeightLoaded:
                    // NoValidWeight is accepted here because an overload reading always yields
                    // NoValidWeight, and it has to reach the overload check. A wrong unit blocks
                    // progress. With auto start the countdown begins now; otherwise it waits for a
                    // TakeWeight request in AwaitingTestWeightTakeoverRequest2.
                    if (ErrorState == ErrorState.NoError || ErrorState == ErrorState.NoValidWeight)
                    {
                        if (loadRange == LoadRange.Overload)
                        {
                            State = RepeatabilityState.InternalWeightLoadOverload;
                        }
                        else
                        {
                            if (IntAbaTestSettings.AutoStartSelection == EAutoStart.Active)
                            {
                                StabilizationTimer.Initialize(
                                    IntAbaTestSettings.StabilizationTime, c_oneSecondStep);
                                State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                            }
                            else
                            {
                                State = RepeatabilityState.AwaitingTestWeightTakeoverRequest2;
                            }
                        }
                    }
                    break;

                case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
                    // When the reading becomes invalid, the countdown is stopped rather than reset
                    // and this state is saved.
                    // HandleAwaitingTestWeightTakeoverRequestNoValidWeight later decides whether
                    // the countdown restarts.
                    if (ErrorState == ErrorState.NoValidWeight)
                    {
                        StabilizationTimer.Stop();
                        _currentStateDuringOverload = State;
                        State = RepeatabilityState.AwaitingTestWeightTakeoverRequestNoValidWeight;
                    }
                    else
                    {
                        if (asyncReq == AsyncRequest.TakeWeight)
                        {
                            State = RepeatabilityState.TakingMeasurement;
                        }
                    }
                    break;

                case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
                    // In manual start mode, the first TakeWeight request only starts the
                    // countdown. A second TakeWeight request in AwaitingTestWeightTakeoverRequest
                    // then takes the reading.
                    if (asyncReq == AsyncRequest.TakeWeight)
                    {
                        StabilizationTimer.Initialize(
                            IntAbaTestSettings.StabilizationTime, c_oneSecondStep);
                        State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                    }
                    break;
                case RepeatabilityState.TakingMeasurement:
                    // Ends the countdown and stores the sample and temperature read at the start
                    // of this tick.
                    StabilizationTimer.End();
                    RepAbaTestResult.SetMeasurement(currentWeightSample, currentWeightTemperature);
                    // The test finishes only when the current series is complete and it is the
                    // last configured series. The overall result is Ok only if every series is Ok;
                    // otherwise the weight is unloaded for the next measurement.
                    if (RepAbaTestResult.IsMeasurementFinished() && SeriesResultsList.Count == IntAbaTestSettings.NumberOfSeries)
                    {

                        if (SeriesResultsList.All(x => x.ExecutorResult == ExecutorResult.Ok))
                        {
                            Result = ExecutorResult.Ok;
                        }
                        else
                        {
                            Result = ExecutorResult.Failed;
                        }
                        State = RepeatabilityState.ReadyToFinish;
                    }
                    else
                    {
                        State = RepeatabilityState.AwaitingInternalWeightUnload;
                    }

                    // Opens the next series right after one completes, so RepeatTestResult returns
                    // the new series. Worked example with NumberOfSeries = 2: when series 1
                    // completes, 1 != 2 leads to unloading and 1 < 2 appends series 2. When series
                    // 2 completes, 2 == 2 finishes the test and nothing more is appended.
                    if (RepAbaTestResult.IsMeasurementFinished() && SeriesResultsList.Count < IntAbaTestSettings.NumberOfSeries)
                    {
                        SeriesResultsList.Add(CreateNewInternalRepeatabilityAbaTestResult());
                    }

                    break;

                case RepeatabilityState.InternalWeightLoadOverload:
                    // With exactly one measurement in the current series and the balance still in
                    // overload, the test fails at once. Back in the weighing range it resumes; in
                    // any other case it keeps waiting.
                    if (RepeatTestResult.ReadOnlyTestMeasurements.Count == 1 && loadRange == LoadRange.Overload)
                    {
                        SetInternalOverloadError();
                    }
                    else if (loadRange == LoadRange.InWeighingRange)
                    {
                        ContinueToAwaitingInternalWeightLoaded();
                    }
                    break;

                case RepeatabilityState.InternalWeightUnloadOverload:
                    // Once the reading is valid again, the countdown resumes where it stopped or
                    // restarts in full if it had run out, as in
                    // ContinueToAwaitingInternalWeightLoaded.
                    if (ErrorState == ErrorState.NoError)
                    {
                        if (loadRange == LoadRange.InWeighingRange)
                        {
                            if (!StabilizationTimer.IsFinished)
                            {
                                StabilizationTimer.Start();
                            }
                            else
                            {
                                StabilizationTimer.Initialize(IntAbaTestSettings.StabilizationTime, c_oneSecondStep);
                            }
                            State = RepeatabilityState.AwaitingInternalWeightLoaded;
                        }
                    }

                    break;

                case RepeatabilityState.AwaitingInternalWeightUnload:
                    // Removes the weight only on a valid reading; the next tick checks that the
                    // load has come off.
                    if (ErrorState == ErrorState.NoError)
                    {
                        await UnloadInternalWeight(cancellationToken);
                        State = RepeatabilityState.AwaitingInternalWeightUnloaded;
                    }

                    break;

                case RepeatabilityState.AwaitingInternalWeightUnloaded:
                    if (ErrorState == ErrorState.NoError)
                    {
                        // A reading outside the weighing range leads to the unload overload state.
                        // A reading below the unload limit opens the next measurement and loads
                        // again, which closes the A-B-A loop.
                        if (loadRange != LoadRange.InWeighingRange)
                        {
                            State = RepeatabilityState.InternalWeightUnloadOverload;
                        }
                        else if (isInUnloadRange)
                        {
                            State = RepeatabilityState.AwaitingInternalWeightLoad;
                            RepAbaTestResult.SetNextMeasurement();
                        }
                    }

                    break;

                case RepeatabilityState.AwaitingTestWeightTakeoverRequestNoValidWeight:
                    // Delegated to a virtual method so subclasses can change how an invalid
                    // reading during the countdown is recovered.
                    HandleAwaitingTestWeightTakeoverRequestNoValidWeight(loadRange);
                    break;
                case RepeatabilityState.ReadyToFinish:
                    // Only an explicit Finish request moves on to Finished; RunAsync then leaves
                    // its loop and writes the record.
                    if (asyncReq == AsyncRequest.Finish)
                    {
                        State = RepeatabilityState.Finished;
                    }
                    break;
            }
        }

        /// <summary>
        /// Marks both the activity and the current series as failed and waits for Finish.
        /// Subclasses may override this.
        /// </summary>
        protected virtual void SetInternalOverloadError()
        {
            ErrorState = ErrorState.InternalWeightOverload;
            ((InternalRepeatabilityAbaTestResult) RepeatTestResult).SetFailedError();
            Result = ExecutorResult.Failed;
            State = RepeatabilityState.ReadyToFinish;
        }

        /// <summary>
        /// Used when the load leaves overload. An unfinished countdown is resumed, and a finished
        /// one is reinitialized to the full StabilizationTime in one-second steps.
        /// </summary>
        protected virtual void ContinueToAwaitingInternalWeightLoaded()
        {
            if (!StabilizationTimer.IsFinished)
            {
                StabilizationTimer.Start();
            }
            else
            {
                StabilizationTimer.Initialize(IntAbaTestSettings.StabilizationTime, c_oneSecondStep);
            }
            State = RepeatabilityState.AwaitingInternalWeightLoaded;
        }

        /// <summary>
        /// Waits until the reading is fully valid, meaning NoError. A non-zero Counter then makes
        /// the countdown restart in full; otherwise the timer is left as it is. After that the
        /// saved takeover state is restored.
        /// </summary>
        protected virtual void HandleAwaitingTestWeightTakeoverRequestNoValidWeight(LoadRange loadRange)
        {
            if (ErrorState == ErrorState.NoError)
            {
                if (StabilizationTimer.Counter > 0)
                {
                    StabilizationTimer.Initialize(IntAbaTestSettings.StabilizationTime, c_oneSecondStep);
                }
                State = _currentStateDuringOverload;
            }
        }

        /// <summary>
        /// A balance with a single built-in weight always applies All. Otherwise the selection
        /// picks the first, second or both weights, and a selection outside these three leaves
        /// None, which applies no weight.
        /// </summary>
        private async Task LoadInternalWeight(CancellationToken cancellationToken)
        {
            BuiltInWeight builtInWeight = BuiltInWeight.None;
            if (NumberOfBalanceInternalWeights == 1)
            {
                builtInWeight = BuiltInWeight.All;
            }
            else
            {
                switch (IntAbaTestSettings.InternalWeightsSelection)
                {
                    case EInternalWeightsSelection.Weight1:
                        builtInWeight = BuiltInWeight.First;
                        break;

                    case EInternalWeightsSelection.Weight2:
                        builtInWeight = BuiltInWeight.Second;
                        break;

                    case EInternalWeightsSelection.WeightBoth:
                        builtInWeight = BuiltInWeight.All;
                        break;
                }
            }

            await ApplyInternalWeight(cancellationToken, builtInWeight);
        }

        /// <summary>
        /// Unloading means applying None through the same path, so it gets the same error handling
        /// as loading.
        /// </summary>
        private async Task UnloadInternalWeight(CancellationToken cancellationToken)
        {
            await ApplyInternalWeight(cancellationToken, BuiltInWeight.None);
        }

        /// <summary>
        /// Uses the same linked-cancellation pattern as zeroing. Every failure marks the current
        /// series and Result, sets ReadyToFinish and rethrows, so when this is called from RunAsync
        /// its catch then moves State on to AwaitingSettingsConfirmation.
        /// </summary>
        private async Task ApplyInternalWeight(CancellationToken cancellationToken, BuiltInWeight builtInWeight)
        {
            try
            {
                using (SubTaskCancellationToken = new CancellationTokenSource())
                using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                {
                    await _builtInWeights.ApplyWeight(SubTaskCancellationToken.Token, builtInWeight);
                }
            }
            catch (ConnectorException)
            {
                ((InternalRepeatabilityAbaTestResult) RepeatTestResult).SetTimeoutError();
                Result = ExecutorResult.Error;
                State = RepeatabilityState.ReadyToFinish;
                throw;
            }
            catch (OperationCanceledException)
            {
                ErrorState = ErrorState.ZeroFailed;
                ((InternalRepeatabilityAbaTestResult) RepeatTestResult).SetCanceledError();
                Result = ExecutorResult.Canceled;
                State = RepeatabilityState.ReadyToFinish;
                throw;
            }
            catch (Exception)
            {
                ErrorState = ErrorState.ZeroFailed;
                ((InternalRepeatabilityAbaTestResult) RepeatTestResult).SetFailedError();
                Result = ExecutorResult.Failed;
                State = RepeatabilityState.ReadyToFinish;
                throw;
            }
        }

        /// <summary>
        /// Only queues the request; RunStateMachine reads and clears it at the start of its next
        /// tick.
        /// </summary>
        public void ConfirmInternalWeightOverload()
        {
            AsyncReq = AsyncRequest.ConfirmInternalWeightOverload;
        }

        public override void Reset()
        {
            // In AwaitingSettingsConfirmation the reset is done here directly and the weight is
            // removed in the background; in any other state the base reset handles it.
            if (State == RepeatabilityState.AwaitingSettingsConfirmation)
            {
                ResetInternalAndUnloadInternalWeight();
            }
            else
            {
                base.Reset();
            }
        }

        /// <summary>
        /// Clears the list and seeds it with a fresh series 1 before the base reset runs. Because
        /// series numbers come from the list count, the new entry is numbered 1.
        /// </summary>
        protected override void PreResetInternal()
        {
            SeriesResultsList.Clear();
            SeriesResultsList.Add(CreateNewInternalRepeatabilityAbaTestResult());
            base.PreResetInternal();
        }
        #endregion


        #region Record
        /// <summary>
        /// Builds the record in this order: start statuses captured earlier, end statuses read now,
        /// settings, one table and summary per series, then the overall result. Any exception is
        /// logged, yet FinishRecord still runs. The customer report entry follows only when a
        /// handler was supplied, and its failures are ignored.
        /// </summary>
        protected override async Task CreateRecord(CancellationToken cancellationToken)
        {
            try
            {
                RecordService.StartRecord(GetType().FullName);
                RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

                RecordService.AppendPart(BalanceStartStatus);
                RecordService.AppendPart(AdjustmentStartStatus);

                NamedRecordPart namedRecordPart = await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken);
                RecordService.AppendPart(namedRecordPart);

                namedRecordPart = await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken);
                RecordService.AppendPart(namedRecordPart);

                var result = new FormattedResult();
                result.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
                result.AppendParameter(new TranslatableParameter{ Key = "Balance:InternalWeights", Value = EnumToTranslatableKey.GetKey(IntAbaTestSettings.InternalWeightsSelection)});
                result.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(IntAbaTestSettings.ToleranceAba) });
                result.AppendParameter(new Parameter { Key = "Balance:StabilizationTime", Value = IntAbaTestSettings.StabilizationTime + " " + Text.SecondUnit });
                result.AppendParameter(new Parameter { Key = "Balance:NoOfNonReportedABAcycles", Value = IntAbaTestSettings.NumberOfPretestsRequested.ToString()});
                result.AppendParameter(new Parameter { Key = "Balance:NumberOfABAcycles", Value = IntAbaTestSettings.NumberOfTestsRequested.ToString()});
                result.AppendParameter(new Parameter { Key = "Balance:NumberOfSeries", Value = IntAbaTestSettings.NumberOfSeries.ToString()});
                result.AppendParameter(new TranslatableParameter{ Key = "Balance:Method_", Value = EnumToTranslatableKey.GetKey(IntAbaTestSettings.MethodSelection)});

                // One table per series. Missing readings or differences become empty cells, and
                // the "Balance:NA" key is used when the deviation is flagged N/A or the
                // temperature is missing or flagged. The format #.00 shows 21.456 as "21.46°C" and
                // 0.5 as ".50°C".
                foreach (InternalRepeatabilityAbaTestResult testResult in SeriesResultsList)
                {
                    result.AppendTitle(new TitleWithValue {Key = "Balance:MeasurementResultsSeries", Value = testResult.SeriesNumber.ToString() });
                    result.AppendTableHeader(new TableHeaderRptAba{Keys = new[]{"Balance:Nr","Balance:AReading","Balance:BReading","Balance:Difference","Balance:ActualStdDeviation","Balance:Timestamp",
                        "Balance:CellTemperature"}});
                    foreach (RepeatabilityBaseMeasurement measurement in testResult.ReadOnlyTestMeasurements)
                    {
                        var rptabaMeasurement = (RepeatabilityAbaTestMeasurement) measurement;
                        result.AppendTableRow(new TableRowRptAba
                        {
                            Values = new[]
                            {
                                measurement.SampleId,
                                rptabaMeasurement.AReading != null ? FormatWeight(rptabaMeasurement.AReading?.Reading) : "",
                                rptabaMeasurement.BReading != null ? FormatWeight(rptabaMeasurement.BReading?.Reading) : "",
                                rptabaMeasurement.Difference != null ? FormatWeight(rptabaMeasurement.Difference) : "",
                                rptabaMeasurement.IsActualStdDeviationNa ? "Balance:NA" : rptabaMeasurement.ActualStdDeviation == null  ? "" :FormatWeight(rptabaMeasurement.ActualStdDeviation),
                                measurement.Timestamp?.ToString("T"),
                                rptabaMeasurement.Temperature == null  ?  "Balance:NA" : rptabaMeasurement.IsTemperatureNa ? "Balance:NA" : string.Format("{0:#.00}°C", rptabaMeasurement.Temperature)
                            }
                        });
                    }
                    result.AppendTitle(new TitleWithValue { Key = "Balance:ResultsSeries", Value = testResult.SeriesNumber.ToString() });
                    result.AppendParameter(new Parameter { Key = "Balance:MeanOfDifferences", Value = FormatWeight(testResult.MeanDifference) });
                    result.AppendParameter(new Parameter { Key = "Balance:MinOfDifferences", Value = FormatWeight(testResult.MinDifference) });
                    result.AppendParameter(new Parameter { Key = "Balance:MaxOfDifferences", Value = FormatWeight(testResult.MaxDifference) });
                    result.AppendParameter(new Parameter { Key = "Balance:StandardDeviation", Value = FormatWeight(testResult.StandardDeviation) });
                    result.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(testResult.ToleranceAba) });
                    result.AppendParameter(new TranslatableParameter{ Key = "Balance:TestResult", Value = EnumToTranslatableKey.GetKey(testResult.ExecutorResult)});
                }
                result.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
                TestResult res;
                // A Timeout result overrides the series outcomes. Otherwise Passed requires every
                // series to be Ok, so a Canceled or Error Result is still reported by its series
                // outcomes.
                if (Result == ExecutorResult.Timeout)
                {
                    res = TestResult.Timeout;
                }
                else
                {
                    if (SeriesResultsList.All(x => x.ExecutorResult == ExecutorResult.Ok))
                    {
                        res = TestResult.Passed;
                    }
                    else
                    {
                        res = TestResult.Failed;
                    }
                }
                result.AppendParameter(new TranslatableParameter{ Key = "Balance:TestResult", Value = EnumToTranslatableKey.GetKey(res)});


                RecordService.AppendPart(result);
            }
            catch(Exception e)
            {
                Logger.Error(e);
            }
            RecordService.FinishRecord();
            if (_needsCustomerReportEntry)
                try { CreateCustomerReportEntry(); }
                catch (Exception)
                {
                } 
        }

        /// <summary>
        /// Writes a settings table, a measurement table and a result table for each series, and a
        /// final table. Each measurement row shows the A reading, or the B reading when A is
        /// missing, followed by the difference. The final "specification met" value comes from
        /// Result, not from the series outcomes.
        /// </summary>
        private void CreateCustomerReportEntry()
        {
            Section section = CreateReportSection();
            EnumToDisplayAttributeConverter converter = new EnumToDisplayAttributeConverter();
            ICustomerReportItem tableTestSettings =
                TableBuilder.createTable(ReportItemId.TestSettings.ToString(),
                    Text.TestSettingsTitle,
                    Text.Values);
            TableBuilder.addDataRowToTable((Table) tableTestSettings, "", Text.Testload,
                (string) converter.Convert(IntAbaTestSettings.InternalWeightsSelection,
                    typeof(EInternalWeightsSelection), "Name", System.Globalization.CultureInfo.InvariantCulture));
            TableBuilder.addDataRowToTable((Table) tableTestSettings, "", Text.StabilizationTime,
                RepAbaTestSettings.StabilizationTime + " " + Text.SecondUnit);
            TableBuilder.addDataRowToTable((Table) tableTestSettings, "", Text.NumberOfSeries,
                IntAbaTestSettings.NumberOfSeries.ToString());
            section.addChild(ref tableTestSettings);
            foreach (InternalRepeatabilityAbaTestResult testResult in SeriesResultsList)
            {
                ICustomerReportItem tableTestResult =
                    TableBuilder.createTable(ReportItemId.MeasurementSeries.ToString(),
                        Text.MeasurementsSeries + " " + testResult.SeriesNumber, Text.Values, Text.Values);
                // The metadata value is twice the number of pretests; for example, 3 non-reported
                // cycles give "6".
                tableTestResult.addMetaData("AddtionalPreWeighingRows",
                    (IntAbaTestSettings.NumberOfPretestsRequested*2).ToString());
                foreach (RepeatabilityAbaTestMeasurement measurement in testResult.ReadOnlyTestMeasurements)
                {
                    TableBuilder.addDataRowToTable((Table) tableTestResult, "", measurement.SampleId,
                        measurement.AReading != null
                            ? FormatWeight(measurement.AReading?.Reading)
                            : (measurement.BReading != null
                                ? FormatWeight(measurement.BReading?.Reading)
                                : string.Empty), (measurement.Difference != null)
                            ? FormatWeight(measurement.Difference)
                            : string.Empty);
                }
                section.addChild(ref tableTestResult);

                ICustomerReportItem tableSeriesResult =
                    TableBuilder.createTable(ReportItemId.ResultSeries.ToString(),
                        Text.ResultsSeries + " " + testResult.SeriesNumber, Text.Values);
                TableBuilder.addDataRowToTable((Table) tableSeriesResult, "", Text.StdDeviationAba,
                    FormatWeight(testResult.StandardDeviation));
                TableBuilder.addDataRowToTable((Table) tableSeriesResult, "", Text.ManufacturerSpecification,
                    FormatWeight(testResult.ToleranceAba));
                TableBuilder.addDataRowToTable((Table) tableSeriesResult, "", Text.SpecificationMet,
                    testResult.ExecutorResult == ExecutorResult.Ok ? Text.Yes : Text.No);
                section.addChild(ref tableSeriesResult);
            }
            ICustomerReportItem tableFinalResult =
                TableBuilder.createTable(ReportItemId.ResultSeries.ToString(),
                    Text.OverallResultsTitle, Text.Values);
            TableBuilder.addDataRowToTable((Table) tableFinalResult, "", Text.SpecificationMet,
                Result == ExecutorResult.Ok ? Text.Yes : Text.No);
            section.addChild(ref tableFinalResult);
            _customerReportFileHandler.AddDataToFile(section);
        }
        #endregion

        /// <summary>
        /// The series number is the count before adding, plus one; for example, with two entries
        /// the new one is series 3. The new series starts with the current settings' test weight,
        /// tolerance, unit and pretest and test counts.
        /// </summary>
        private InternalRepeatabilityAbaTestResult CreateNewInternalRepeatabilityAbaTestResult()
        {
            var testResult = new InternalRepeatabilityAbaTestResult(SeriesResultsList.Count + 1);
            testResult.Reset(RepeatTestSettings.TestWeight, RepAbaTestSettings.ToleranceAba, RepeatTestSettings.MeasurementUnit,
                RepAbaTestSettings.NumberOfPretestsRequested, RepAbaTestSettings.NumberOfTestsRequested);
            return testResult;
        }

        /// <summary>
        /// On cancel, only the bare section is written, with its identification and the current
        /// Result and no tables. The method completes synchronously.
        /// </summary>
        protected override Task OnCancelAsync()
        {
            if (_needsCustomerReportEntry)
            {
                Section cr = CreateReportSection();
                _customerReportFileHandler.AddDataToFile(cr);
            }
            return Task.FromResult(0);
        }

        /// <summary>
        /// The section is identified by the mass comparator test kind and carries the current
        /// Result as text, so its content depends on when it is called.
        /// </summary>
        private Section CreateReportSection()
        {
            return new Section(
                            MassComparatorTest.McInternalRepeatabilityAba.ToString(),
                            Text.RepeatabilityAbaInternal,
                            Result.ToString()
                    );
        }
        #endregion
    }
}
