/*
 * Runs a balance repeatability test that uses the balance's built-in weights instead of a weight
 * the user places on the pan. Activation powers on the balance and checks whether the model is
 * approved. Approved models are switched to service mode, and any applied built-in weight is then
 * removed. RunAsync then reads one weight sample per cycle and calls RunStateMachine, which
 * alternates between readings without weight and readings with the built-in weight applied until
 * the result object reports that enough measurements exist. Public actions such as
 * ConfirmSettings, TakeWeight and Reset only set AsyncReq, which the next cycle reads and clears,
 * so they take effect with up to one CycleTime delay. The shared StabilizationTimer calls
 * TakeWeight when it finishes, and CreateRecord writes the settings, the measurement table and the
 * summary statistics to the record service when a run finishes or is repeated.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    //implementation of Internal Weight Repeatability

    public class InternalRepeatabilityBaseTestActivity : RepeatabilityBaseTestActivity
    {
        /// <summary>
        /// Dependencies injected through the constructor, which rejects null for all four;
        /// balanceModeManager is also handed to the base constructor.
        /// </summary>
        private readonly IBalanceInfo _balanceInfo;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly IBuiltInWeights _builtInWeights;
        private readonly ICore _core;

        public override string Name
        {
            get { return Text.InternalRepeatabilityTestTitle; }
        }

        public override RepeatabilityBaseSettings RepeatTestSettings
        {
            // Lazily creates the internal-weight settings on first access, so the cast in
            // InternalRepeatTestSettings succeeds as long as ActivityTestSettings is not replaced
            // with another settings type.
            get { return ActivityTestSettings ?? (ActivityTestSettings = new InternalRepeatabilityBaseSettings()); }
        }

        public override RepeatabilityBaseTestResult RepeatTestResult
        {
            // Same lazy pattern for the result, which InternalRepeatTestResult casts back to the
            // internal type.
            get { return ActivityTestResult ?? (ActivityTestResult = new InternalRepeatabilityBaseTestResult()); }
        }

        public InternalRepeatabilityBaseSettings InternalRepeatTestSettings
        {
            get { return (InternalRepeatabilityBaseSettings)RepeatTestSettings; }
        }

        public InternalRepeatabilityBaseTestResult InternalRepeatTestResult
        {
            get { return (InternalRepeatabilityBaseTestResult)RepeatTestResult; }
        }

        /// <summary>
        /// Reads through to the settings; OnActivatedAsync fills it from the balance. With exactly
        /// 1, LoadInternalWeight ignores the weight selection setting.
        /// </summary>
        public int NumberOfBalanceInternalWeights
        {
            get { return InternalRepeatTestSettings.NumberOfBalanceInternalWeights; }
        }

        protected ICore Core
        {
            get { return _core; }
        }

        /// <summary>
        /// Read-only view of the timer counter; each Counter change is forwarded as a State
        /// notification, not under this property's name.
        /// </summary>
        public int StabilizationTimeCounter
        {
            get { return StabilizationTimer.Counter; }
        }

        /// <summary>
        /// Shared by the loaded and unloaded timed states: the state machine calls Initialize to
        /// arm it with StabilizationTime, Start and Stop depending on whether the reading is valid,
        /// End when a measurement is taken, and Cleanup on finish or on a failed run.
        /// </summary>
        protected readonly StabilizationTimer StabilizationTimer = new StabilizationTimer();

        public InternalRepeatabilityBaseTestActivity(PRIRONOR.Calralio.Record.IRecordService recordService,
            IBalance balance,
            IBalanceInfo balanceInfo,
            IBalanceModeManager balanceModeManager,
            ICore core,
            PRIRONOR.Calralio.Balance.Weighing.IWeightProvider weightProvider,
            PRIRONOR.Calralio.Balance.Specification.ITestSpecificationProvider testSpecificationProvider,
            IBuiltInWeights builtInWeights)
            : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider)
        {
            // These checks run after the base constructor has already executed, because a
            // constructor initializer always runs first.
            if (balanceInfo == null)
            {
                throw new ArgumentNullException("balanceInfo");
            }

            if (balanceModeManager == null)
            {
                throw new ArgumentNullException("balanceModeManager");
            }

            if (builtInWeights == null)
            {
                throw new ArgumentNullException("builtInWeights");
            }

            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            _balanceInfo = balanceInfo;
            _balanceModeManager = balanceModeManager;
            _builtInWeights = builtInWeights;
            _core = core;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Initialization needs a live connection; otherwise ConnectionRequiredException is
            // thrown before any settings are touched.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                // Order matters: OnInitializeReset reads Tolerance, MeasurementUnit and the
                // requested counts from the settings that were just reset to defaults.
                await OnInitializeSpecificationAsync(cancellationToken);

                RepeatTestSettings.ResetToDefaults();
                OnInitializeReset();
            }
            catch (UnsupportedUnitException e)
            {
                // An unsupported unit is rethrown as InvalidOperationException with a localized
                // message, keeping the original exception as inner exception.
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, e);
            }

            // Base initialization runs only if the specification and settings steps above did not
            // throw.
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override void OnInitializeReset()
        {
            // Sizes the result for the requested pretest and test counts and sets its tolerance
            // and unit from the current settings; the same call is made in PreResetInternal and
            // when settings are confirmed.
            InternalRepeatTestResult.Reset(
                RepeatTestSettings.Tolerance,
                RepeatTestSettings.MeasurementUnit,
                InternalRepeatTestSettings.NumberOfPretestsRequested,
                InternalRepeatTestSettings.NumberOfTestsRequested);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Any exception from powering on is swallowed, so activation continues and the
                // approved-model query below is the first call whose failure is acted on.
                await Balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (Exception)
            {
            }

            // A true cached flag skips the query; only a false value leads to asking the balance
            // itself.
            bool isApprovedModel = _balanceInfo.IsApprovedModel;
            if (!isApprovedModel)
            {
                try
                {
                    isApprovedModel = await Balance.IsApprovedModel(cancellationToken);
                }
                catch (ConnectorException)
                {
                    // A connection failure marks the instrument busy and finishes the activity;
                    // the checks below then skip mode switching and setup, and the end of this
                    // method raises Completed.
                    ErrorState = ErrorState.InstrumentBusy;
                    State = RepeatabilityState.Finished;
                }
                catch (Exception e)
                {
                    // Any other failure is wrapped with the busy-instrument instruction text and
                    // propagates out of activation.
                    throw new Exception(Text.InstrumentBusyInstruction, e);
                }
            }

            // Only approved models are switched to service mode; other models go straight to
            // setup.
            if (isApprovedModel && State != RepeatabilityState.Finished)
            {
                await SwitchBalanceMode(cancellationToken);
            }

            if (State != RepeatabilityState.Finished)
            {
                // NumberOfBalanceInternalWeights only reads through to the settings, so its change
                // is raised by hand after the count is read from the balance.
                InternalRepeatTestSettings.NumberOfBalanceInternalWeights = await _builtInWeights.GetNumberOfWeights(cancellationToken);
                RaisePropertyChanged("NumberOfBalanceInternalWeights");

                // Hooks the handlers below: measurement-list changes become Result notifications,
                // timer ticks become State notifications, and a finished timer issues TakeWeight.
                RepeatTestResult.PropertyChanged += _testResult_PropertyChanged;
                StabilizationTimer.PropertyChanged += _stabilizationTimer_PropertyChanged;

                PendingIssueProvider.ClearIssues();
                Result = ExecutorResult.NotConfirmed;
                ErrorState = ErrorState.NoError;

                // Removes any built-in weight still applied before the user confirms settings;
                // this uses the activity's own token source, not the activation token.
                await UnloadInternalWeight(CancellationTokenSource.Token);
                State = RepeatabilityState.AwaitingSettingsConfirmation;
            }

            await base.OnActivatedAsync(cancellationToken);

            // Within this method the combination comes from the ConnectorException branch above,
            // so Completed is raised for that busy case only after base activation has run.
            if (State == RepeatabilityState.Finished && Result == ExecutorResult.NotConfirmed && ErrorState == ErrorState.InstrumentBusy)
            {
                RaiseCompleted();
            }
        }

        protected virtual async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            try
            {
                // EnsureModeAsync reports progress through the callback: AwaitingChange maps to
                // AwaitingServiceSwitch and every other manager state to
                // AwaitingApprovedModeSwitch, during which HasUnsavedData reports false.
                await
                    _balanceModeManager.EnsureModeAsync(
                        BalanceMode.Service,
                        state => { State = state == BalanceModeManagerState.AwaitingChange ? RepeatabilityState.AwaitingServiceSwitch : RepeatabilityState.AwaitingApprovedModeSwitch; },
                        cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // A cancelled mode switch ends the activity with an error instead of propagating;
                // OnActivatedAsync then skips setup because State is Finished.
                Result = ExecutorResult.Error;
                State = RepeatabilityState.Finished;
            }
        }

        protected override void ResetInternal()
        {
            // Measurements are cleared before the settings return to defaults, so the result is
            // reset with the settings that were active, not with the defaults.
            PreResetInternal();
            RepeatTestSettings.ResetToDefaults();
        }

        protected override void PreResetInternal()
        {
            base.PreResetInternal();
            // Ends any running countdown before the result is cleared.
            StabilizationTimer.End();
            InternalRepeatTestResult.Reset(
                RepeatTestSettings.Tolerance,
                RepeatTestSettings.MeasurementUnit,
                InternalRepeatTestSettings.NumberOfPretestsRequested,
                InternalRepeatTestSettings.NumberOfTestsRequested);
        }

        /// <summary>
        /// Being async void, this returns to Reset before the unload completes, and any unload
        /// failure is swallowed and cannot be observed by the caller.
        /// </summary>
        private async void ResetInternalAndUnloadInternalWeight()
        {
            ResetInternal();
            try
            {
                await UnloadInternalWeight(CancellationTokenSource.Token);
            }
            catch { }
        }

        /// <summary>
        /// Deactivation only returns to AwaitingSettingsConfirmation, the state in which Reset acts
        /// directly instead of signalling the loop.
        /// </summary>
        protected override void OnDeactivate()
        {
            State = RepeatabilityState.AwaitingSettingsConfirmation;
        }

        private void _testResult_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change of the measurement list is announced as a change of Result so that
                // listeners re-read the outcome.
                case "ReadOnlyTestMeasurements":
                    RaisePropertyChanged("Result");
                    break;
            }
        }

        private void _stabilizationTimer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Each countdown tick is reported as a State change; there is no separate
                // notification for StabilizationTimeCounter.
                case "Counter":
                    RaisePropertyChanged("State");
                    break;

                // An expired countdown requests the measurement through TakeWeight, the same path
                // as a manual request, and the state machine acts on it in its next cycle.
                case "IsFinished":
                    TakeWeight();
                    break;
            }
        }

        public override bool HasUnsavedData
        {
            get
            {
                // In this state activation has not yet reached the settings step, so nothing is
                // reported as unsaved.
                if (State == RepeatabilityState.AwaitingApprovedModeSwitch)
                {
                    return false;
                }

                return base.HasUnsavedData;
            }
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // SettingsConfirmed is the entry state of the loop; the step to the empty-pan prompt
            // still waits for a ConfirmSettings request.
            State = RepeatabilityState.SettingsConfirmed;
            try
            {
                // The loop condition reads AsyncReq before RunStateMachine clears it, which is how
                // Reset and Repeat requests end the loop.
                while ((State != RepeatabilityState.Finished) && (AsyncReq != AsyncRequest.Reset) && (AsyncReq != AsyncRequest.Repeat))
                {
                    await RunStateMachine(cancellationToken);
                    // The delay uses the run token, so cancellation surfaces as
                    // OperationCanceledException here or inside the step and reaches the general
                    // catch below.
                    await Task.Delay(CycleTime, cancellationToken);
                }

                if (State == RepeatabilityState.Finished)
                {
                    // A normal finish writes the record and raises Completed; the finally block
                    // below still removes the built-in weights.
                    await CreateRecord(cancellationToken);
                    RaiseCompleted();
                    return;
                }

                if (AsyncReq == AsyncRequest.Reset)
                {
                    // Reset discards the run without a record and restores default settings;
                    // Repeat keeps the settings and records the run so far.
                    State = RepeatabilityState.FinishedForReset;
                    RepeatTestSettings.ResetToDefaults();
                }
                else if (AsyncReq == AsyncRequest.Repeat)
                {
                    await CreateRecord(cancellationToken);
                }
                // Both paths then clear measurements, remove the built-in weight and wait for the
                // next ConfirmSettings, so RunAsync can be started again.
                PreResetInternal();
                await UnloadInternalWeight(CancellationTokenSource.Token);
                State = RepeatabilityState.AwaitingSettingsConfirmation;
            }
            catch (ConnectorException)
            {
                // A connection failure ends the activity as busy and completes it without
                // rethrowing.
                ErrorState = ErrorState.InstrumentBusy;
                State = RepeatabilityState.Finished;
                RaiseCompleted();
            }
            catch (Exception e)
            {
                // Any other failure, cancellation included, resets measurements and settings and
                // is rethrown; only non-cancellation errors also set ErrorState to InstrumentBusy.
                Result = ExecutorResult.Error;
                ResetInternal();
                State = RepeatabilityState.AwaitingSettingsConfirmation;
                StabilizationTimer.Cleanup();

                if (!(e is OperationCanceledException))
                {
                    ErrorState = ErrorState.InstrumentBusy;
                }

                throw;
            }
            finally
            {
                // Whatever the outcome, the weights are removed while still connected, using
                // CancellationToken.None so that a cancelled run still unloads; errors are
                // swallowed so they cannot replace an exception being propagated.
                if (_core.CoreState == CoreState.Connected)
                {
                    try
                    {
                        await _builtInWeights.ApplyWeight(CancellationToken.None, BuiltInWeight.None);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Virtual, so a derived class can replace the sample source; RunStateMachine calls it once
        /// per cycle except in ReadyToFinish.
        /// </summary>
        protected virtual async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            return await WeightProvider.GetCurrentWeight(cancellationToken);
        }

        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // The pending request is taken and cleared at once, so each request is seen by one
            // cycle only; a request that does not fit the current state is dropped.
            var eAsyncReq = AsyncReq;
            AsyncReq = AsyncRequest.None;

            IWeightSample currentWeightSample = null;
            var isWeightSampleStable = false;
            LoadRange loadRange = LoadRange.IsNotAvailable;

            // In ReadyToFinish no sample is read, so the balance is not polled while waiting for
            // Finish, ErrorState keeps its last value and currentWeightSample stays null.
            if (State != RepeatabilityState.ReadyToFinish)
            {
                currentWeightSample = await GetCurrentWeight(cancellationToken);
                loadRange = currentWeightSample.LoadRange;
                isWeightSampleStable = currentWeightSample.IsStable;
                // Classification order: a display unit other than None and the test unit wins
                // first; then a missing reading or any range other than Underload counts as
                // NoValidWeight. Example: matching unit, reading present, LoadRange.Overload gives
                // NoValidWeight.
                if (currentWeightSample.DisplayUnit != Unit.None && currentWeightSample.DisplayUnit != RepeatTestSettings.MeasurementUnit)
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                }
                else if (currentWeightSample.Reading == null || loadRange != LoadRange.Underload)
                {
                    ErrorState = ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = ErrorState.NoError;
                }
            }

            switch (State)
            {
                case RepeatabilityState.SettingsConfirmed:
                    // On confirmation the result is sized with the confirmed settings and the
                    // start status is recorded before the empty-pan prompt.
                    if (eAsyncReq == AsyncRequest.ConfirmSettings)
                    {
                        InternalRepeatTestResult.Reset(
                                RepeatTestSettings.Tolerance,
                                RepeatTestSettings.MeasurementUnit,
                                InternalRepeatTestSettings.NumberOfPretestsRequested,
                                InternalRepeatTestSettings.NumberOfTestsRequested);

                        await StartStatusRecord(cancellationToken);
                        State = RepeatabilityState.AwaitingPanEmptyConfirmation;
                    }
                    break;

                case RepeatabilityState.AwaitingPanEmptyConfirmation:
                    if (eAsyncReq == AsyncRequest.ConfirmPanEmpty)
                    {
                        try
                        {
                            // A fresh sub-token source is stored in SubTaskCancellationToken so
                            // Reset can cancel the zeroing alone; registering the run token on it
                            // also cancels it when the whole run is cancelled.
                            using (SubTaskCancellationToken = new CancellationTokenSource())
                            {
                                State = RepeatabilityState.Zeroing;

                                //monitor cancellationToken to cancel sub activity if this activity is cancelled
                                using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                                {
                                    await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                                }
                                // After zeroing the result opens the next measurement slot, and
                                // the cycle starts with a reading without weight, not a loaded
                                // one.
                                InternalRepeatTestResult.SetNextMeasurement();
                                State = RepeatabilityState.AwaitingUnloadInternalWeightStability;
                            }
                        }
                        catch (ConnectorException)
                        {
                            // A busy instrument during zeroing is recorded and rethrown, which
                            // RunAsync turns into a finished, busy activity.
                            Result = ExecutorResult.InstrumentBusy;
                            State = RepeatabilityState.ReadyToFinish;
                            throw;
                        }
                        catch (TimeoutException)
                        {
                            // A timeout is not rethrown: the loop keeps running in ReadyToFinish
                            // until Finish is requested.
                            Result = ExecutorResult.InstrumentBusy;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                        catch (OperationCanceledException)
                        {
                            // A cancelled zeroing, including one caused by Reset cancelling the
                            // sub-token source, also waits in ReadyToFinish, with an error result.
                            Result = ExecutorResult.Error;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                    }
                    break;

                case RepeatabilityState.AwaitingInternalWeightLoad:
                    // Loading is requested only after a valid reading; otherwise the state is kept
                    // and retried next cycle.
                    if (ErrorState == ErrorState.NoError)
                    {
                        await LoadInternalWeight(cancellationToken);
                        State = RepeatabilityState.AwaitingInternalWeightLoaded;
                    }
                    break;

                case RepeatabilityState.AwaitingInternalWeightLoaded:
                    // NoValidWeight is accepted because an overloaded reading is classified that
                    // way; accepting only NoError would make the overload branch below
                    // unreachable.
                    if ((ErrorState == ErrorState.NoError) || (ErrorState == ErrorState.NoValidWeight))
                    {
                        if (loadRange == LoadRange.Overload)
                        {
                            State = RepeatabilityState.InternalWeightLoadOverload;
                        }
                        else
                        {
                            // Fixed release arms the countdown with StabilizationTime seconds; any
                            // other release mode waits for the balance to report a stable sample.
                            if (InternalRepeatTestSettings.ValueRelease == EValueRelease.Fixed)
                            {
                                StabilizationTimer.Initialize(InternalRepeatTestSettings.StabilizationTime, 1000);

                                State = RepeatabilityState.AwaitingTestWeightLoadStabilityTimer;
                            }
                            else
                            {
                                State = RepeatabilityState.AwaitingTestWeightLoadStability;
                            }
                        }
                    }
                    break;

                case RepeatabilityState.AwaitingTestWeightLoadStabilityTimer:
                    // In the timed state an invalid reading calls Stop, and a valid one calls
                    // Start unless the countdown has already finished.
                    if (ErrorState != ErrorState.NoError)
                    {
                        StabilizationTimer.Stop();
                    }
                    else
                    {
                        if (!StabilizationTimer.IsFinished)
                        {
                            StabilizationTimer.Start();
                        }

                        if (loadRange != LoadRange.Underload)
                        {
                            StabilizationTimer.Stop();
                            State = RepeatabilityState.InternalWeightLoadOverload;
                        }
                        else if (eAsyncReq == AsyncRequest.TakeWeight)
                        {
                            // A TakeWeight request, from the expired timer or from the user before
                            // it expires, takes the measurement in the next cycle.
                            State = RepeatabilityState.TakingMeasurement;
                        }
                    }
                    break;

                case RepeatabilityState.AwaitingTestWeightLoadStability:
                    if (ErrorState == ErrorState.NoError)
                    {
                        if (loadRange != LoadRange.Underload)
                        {
                            State = RepeatabilityState.InternalWeightLoadOverload;
                        }
                        else if (isWeightSampleStable)
                        {
                            // Without the timer, the first stable valid sample after loading
                            // triggers the measurement.
                            State = RepeatabilityState.TakingMeasurement;
                        }
                    }
                    break;

                case RepeatabilityState.TakingMeasurement:
                    // The stored sample is the one read at the start of this same cycle, one cycle
                    // after the stability or TakeWeight condition was seen.
                    StabilizationTimer.End();
                    InternalRepeatTestResult.SetTestWeightSample(currentWeightSample);
                    // After each loaded reading the result decides whether the run is complete; if
                    // not, the weight is removed for the next reading without weight. On
                    // completion the result's pass or fail becomes the executor result.
                    State = InternalRepeatTestResult.IsMeasurementFinished() ? RepeatabilityState.ReadyToFinish : RepeatabilityState.AwaitingInternalWeightUnload;
                    if (State == RepeatabilityState.ReadyToFinish)
                    {
                        Result = (RepeatTestResult.TestResult == TestResult.Passed) ? ExecutorResult.Passed : ExecutorResult.Failed;
                    }
                    break;

                case RepeatabilityState.InternalWeightLoadOverload:
                    // With exactly one measurement in the list, an overload that persists sets
                    // InternalWeightOverload and fails the test; otherwise the state waits until
                    // the reading is back in Underload.
                    if (RepeatTestResult.ReadOnlyTestMeasurements.Count == 1 && loadRange == LoadRange.Overload)
                    {
                        ErrorState = ErrorState.InternalWeightOverload;
                        Result = ExecutorResult.Failed;
                        State = RepeatabilityState.ReadyToFinish;
                    }
                    else if (loadRange == LoadRange.Underload)
                    {
                        // Back in Underload, Accepted release returns to the loaded check;
                        // otherwise an unfinished countdown resumes, and a finished one is
                        // re-armed with the full StabilizationTime.
                        if (InternalRepeatTestSettings.ValueRelease == EValueRelease.Accepted)
                        {
                            State = RepeatabilityState.AwaitingInternalWeightLoaded;
                        }
                        else
                        {
                            if (!StabilizationTimer.IsFinished)
                            {
                                StabilizationTimer.Start();
                            }
                            else
                            {
                                StabilizationTimer.Initialize(InternalRepeatTestSettings.StabilizationTime, 1000);
                            }

                            State = RepeatabilityState.AwaitingTestWeightLoadStabilityTimer;
                        }
                    }
                    break;

                case RepeatabilityState.InternalWeightUnloadOverload:
                    // Leaving the unload overload needs a valid reading in Underload; the release
                    // mode then picks stability waiting or the countdown for the reading without
                    // weight.
                    if ((ErrorState == ErrorState.NoError) && (loadRange == LoadRange.Underload))
                    {
                        if (InternalRepeatTestSettings.ValueRelease == EValueRelease.Accepted)
                        {
                            State = RepeatabilityState.AwaitingUnloadInternalWeightStability;
                        }
                        else
                        {
                            if (!StabilizationTimer.IsFinished)
                            {
                                StabilizationTimer.Start();
                            }
                            else
                            {
                                StabilizationTimer.Initialize(InternalRepeatTestSettings.StabilizationTime, 1000);
                            }
                            State = RepeatabilityState.AwaitingUnloadInternalWeightStabilityTimer;
                        }
                    }
                    break;

                case RepeatabilityState.AwaitingInternalWeightUnload:
                    if (ErrorState == ErrorState.NoError)
                    {
                        // Unloading follows only a valid reading; failures in ApplyInternalWeight
                        // set ReadyToFinish and are rethrown to RunAsync.
                        await UnloadInternalWeight(cancellationToken);
                        State = RepeatabilityState.AwaitingInternalWeightUnloaded;
                    }
                    break;

                case RepeatabilityState.AwaitingInternalWeightUnloaded:
                    // Unlike the loaded check, only NoError lets the reading without weight
                    // proceed, and a non-Accepted release always arms a fresh countdown here.
                    if (ErrorState == ErrorState.NoError)
                    {
                        if (loadRange != LoadRange.Underload)
                        {
                            State = RepeatabilityState.InternalWeightUnloadOverload;
                        }
                        else if (InternalRepeatTestSettings.ValueRelease == EValueRelease.Accepted)
                        {
                            State = RepeatabilityState.AwaitingUnloadInternalWeightStability;
                        }
                        else
                        {
                            StabilizationTimer.Initialize(InternalRepeatTestSettings.StabilizationTime, 1000);
                            State = RepeatabilityState.AwaitingUnloadInternalWeightStabilityTimer;
                        }
                    }
                    break;

                case RepeatabilityState.AwaitingUnloadInternalWeightStabilityTimer:
                    // Mirrors the loaded timed state for the reading without weight; an expired
                    // countdown or a user request leads to TakingMeasurementUnloaded.
                    if (ErrorState != ErrorState.NoError)
                    {
                        StabilizationTimer.Stop();
                    }
                    else
                    {
                        if (!StabilizationTimer.IsFinished)
                        {
                            StabilizationTimer.Start();
                        }

                        if (loadRange != LoadRange.Underload)
                        {
                            StabilizationTimer.Stop();
                            State = RepeatabilityState.InternalWeightUnloadOverload;
                        }
                        else if (eAsyncReq == AsyncRequest.TakeWeight)
                        {
                            State = RepeatabilityState.TakingMeasurementUnloaded;
                        }
                    }
                    break;

                case RepeatabilityState.AwaitingUnloadInternalWeightStability:
                    if (ErrorState == ErrorState.NoError)
                    {
                        if (loadRange != LoadRange.Underload)
                        {
                            State = RepeatabilityState.InternalWeightUnloadOverload;
                        }
                        else if (isWeightSampleStable)
                        {
                            State = RepeatabilityState.TakingMeasurementUnloaded;
                        }
                    }
                    break;

                case RepeatabilityState.TakingMeasurementUnloaded:
                    StabilizationTimer.End();
                    // If the result already reports completion, no sample is stored; otherwise
                    // this cycle's sample becomes the reading without weight and the built-in
                    // weight is loaded next.
                    if (InternalRepeatTestResult.IsMeasurementFinished())
                    {
                        State = RepeatabilityState.ReadyToFinish;
                        Result = (RepeatTestResult.TestResult == TestResult.Passed) ? ExecutorResult.Passed : ExecutorResult.Failed;
                    }
                    else
                    {
                        InternalRepeatTestResult.SetWithoutWeightSample(currentWeightSample);
                        State = RepeatabilityState.AwaitingInternalWeightLoad;
                    }
                    break;

                case RepeatabilityState.ReadyToFinish:
                    // Only an explicit Finish request reaches Finished, which ends the RunAsync
                    // loop and writes the record.
                    if (eAsyncReq == AsyncRequest.Finish)
                    {
                        State = RepeatabilityState.Finished;
                    }
                    break;

                // Any other state does nothing in a cycle.
                default:
                    break;
            }
        }

        protected async Task LoadInternalWeight(CancellationToken cancellationToken)
        {
            BuiltInWeight builtInWeight = BuiltInWeight.None;
            if (InternalRepeatTestSettings.NumberOfBalanceInternalWeights == 1)
            {
                // Just one internal weight available
                builtInWeight = BuiltInWeight.All;
            }
            else
            {
                // With more than one weight, the selection maps to First, Second or All; a
                // selection matching no case leaves None, the same value UnloadInternalWeight
                // applies.
                switch (InternalRepeatTestSettings.InternalWeightsSelection)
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
        /// Removing the weights is ApplyWeight with None; it is used on activation, between
        /// measurements, on reset and after the run.
        /// </summary>
        protected async Task UnloadInternalWeight(CancellationToken cancellationToken)
        {
            await ApplyInternalWeight(cancellationToken, BuiltInWeight.None);
        }

        private async Task ApplyInternalWeight(CancellationToken cancellationToken, BuiltInWeight builtInWeight)
        {
            try
            {
                // As with zeroing, the sub-token source is published so Reset can cancel a pending
                // weight change; it is disposed when the call returns, and Reset catches any
                // exception from its Cancel call.
                using (SubTaskCancellationToken = new CancellationTokenSource())
                {
                    using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                    {
                        await _builtInWeights.ApplyWeight(SubTaskCancellationToken.Token, builtInWeight);
                    }
                }
            }
            catch (ConnectorException)
            {
                // Every failure sets ReadyToFinish and is rethrown; a connection failure gives
                // InstrumentBusy, cancellation gives Error and anything else Failed, and the last
                // two also set ErrorState to ZeroFailed.
                Result = ExecutorResult.InstrumentBusy;
                State = RepeatabilityState.ReadyToFinish;
                throw;
            }
            catch (OperationCanceledException)
            {
                ErrorState = ErrorState.ZeroFailed;
                Result = ExecutorResult.Error;
                State = RepeatabilityState.ReadyToFinish;
                throw;
            }
            catch (Exception)
            {
                ErrorState = ErrorState.ZeroFailed;
                Result = ExecutorResult.Failed;
                State = RepeatabilityState.ReadyToFinish;
                throw;
            }
        }

        /// <summary>
        /// Only the settings are restored; the result and the current state are left unchanged.
        /// </summary>
        public void ResetSettingsToDefault()
        {
            RepeatTestSettings.ResetToDefaults();
        }

        public void ConfirmSettings()
        {
            // Acted on only in SettingsConfirmed; in any other state the next cycle clears it
            // without effect.
            AsyncReq = AsyncRequest.ConfirmSettings;
        }

        public void ConfirmPreloadOnPan()
        {
            AsyncReq = AsyncRequest.ConfirmPreloadOnPan;
        }

        public void ConfirmInternalWeightOverload()
        {
            AsyncReq = AsyncRequest.ConfirmInternalWeightOverload;
        }

        public override void TakeWeight()
        {
            // Allowed only in AwaitingTestWeightTakeoverRequest and the two timed states; any
            // other state throws InvalidOperationException.
            if (State != RepeatabilityState.AwaitingTestWeightTakeoverRequest && State != RepeatabilityState.AwaitingTestWeightLoadStabilityTimer && State != RepeatabilityState.AwaitingUnloadInternalWeightStabilityTimer)
            {
                throw new InvalidOperationException();
            }
            AsyncReq = AsyncRequest.TakeWeight;
        }

        public override void Reset()
        {
            //during AwaitingSettingsConfirmation the task is not active
            if (State == RepeatabilityState.AwaitingSettingsConfirmation)
            {
                // With no loop to signal, the reset runs at once and the weight removal is started
                // without waiting for it.
                ResetInternalAndUnloadInternalWeight();
            }
            else
            {
                try
                {
                    // Cancelling the sub-token aborts a zeroing or weight change in progress; an
                    // exception from Cancel, such as on an already disposed source, is ignored.
                    if (SubTaskCancellationToken != null)
                    {
                        SubTaskCancellationToken.Cancel();
                    }
                }
                catch (Exception)
                {
                }
                // The loop sees this request at its next condition check and runs the reset
                // sequence in RunAsync.
                AsyncReq = AsyncRequest.Reset;
            }
        }

        public override void Finish()
        {
            // The timer is cleaned up after the base finish has run.
            base.Finish();
            StabilizationTimer.Cleanup();
        }

        protected override async Task CreateRecord(CancellationToken cancellationToken)
        {
            // The record is keyed by the runtime type's full name, so derived activities produce
            // records under their own names.
            RecordService.StartRecord(GetType().FullName);
            RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
            // Start statuses held by the base class are paired with end statuses read from the
            // balance now; those reads are outside the catch below and can fail the whole call.
            RecordService.AppendPart(BalanceStartStatus);
            RecordService.AppendPart(AdjustmentStartStatus);
            RecordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken));
            RecordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken));

            // Failures while formatting the results are swallowed, so the record is still
            // finished, with the status parts only.
            try
            {
                var result = new FormattedResult();
                result.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
                result.AppendParameter(new Parameter { Key = "Balance:NumberOfPretests", Value = InternalRepeatTestSettings.NumberOfPretestsRequested.ToString() });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:InternalWeights", Value = EnumToTranslatableKey.GetKey(InternalRepeatTestSettings.InternalWeightsSelection) });
                result.AppendParameter(new Parameter { Key = "Balance:NumberOfTests", Value = InternalRepeatTestSettings.NumberOfTestsRequested.ToString() });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:ValueRelease", Value = EnumToTranslatableKey.GetKey(InternalRepeatTestSettings.ValueRelease) });
                result.AppendParameter(new Parameter
                {
                    Key = "Balance:StabilizationTime",
                    Value = String.Concat(InternalRepeatTestSettings.StabilizationTime, " ", Text.SecondUnit)
                });
                result.AppendParameter(new Parameter { Key = "Balance:RemarksTitle", Value = InternalRepeatTestSettings.SettingsRemarks });

                result.AppendTitle(new Title { Key = "Balance:MeasurementResults" });
                result.AppendTableHeader(new TableHeader
                {
                    Keys = new[]
                    {
                        "Balance:Measurement",
                        "Balance:WithoutTestWeight",
                        "Balance:WithTestWeight",
                        "Balance:Deviation",
                        "Balance:Timestamp"
                    }
                });
                // One row per measurement; a measurement without a loaded reading shows
                // FormatWeight(null) in the test weight column.
                foreach (RepeatabilityBaseMeasurement measurement in InternalRepeatTestResult.ReadOnlyTestMeasurements)
                {
                    result.AppendTableRow(new TableRow
                    {
                        Values = new[]
                            {
                                measurement.SampleId, 
                                FormatWeight(measurement.EmptyPanWeighing.Reading), 
                                FormatWeight(measurement.TestWeightWeighing != null ? measurement.TestWeightWeighing.Reading : null), 
                                FormatWeight(measurement.Deviation),
                                measurement.Timestamp.ToString(),
                            }
                    });
                }

                result.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
                result.AppendParameter(new Parameter { Key = "Balance:Mean", Value = FormatWeight(RepeatTestResult.MeanDeviation) });
                result.AppendParameter(new Parameter { Key = "Balance:Min", Value = FormatWeight(RepeatTestResult.MinDeviation) });
                result.AppendParameter(new Parameter { Key = "Balance:Max", Value = FormatWeight(RepeatTestResult.MaxDeviation) });
                result.AppendParameter(new Parameter { Key = "Balance:StandardDeviation", Value = FormatWeight(RepeatTestResult.StandardDeviation) });
                result.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(RepeatTestSettings.Tolerance) });
                // The executor Result is printed, not RepeatTestResult.TestResult, so Error or
                // InstrumentBusy outcomes appear as such.
                result.AppendParameter(new TranslatableParameter { Key = "Balance:TestResult", Value = EnumToTranslatableKey.GetKey(Result) });

                RecordService.AppendPart(result);
            }
            catch { }

            RecordService.FinishRecord(null);
        }
    }
}
