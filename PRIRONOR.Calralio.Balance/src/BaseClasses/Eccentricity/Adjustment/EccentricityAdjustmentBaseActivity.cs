/*
 * Runs an eccentricity test on a connected balance as a polling state machine. The user confirms
 * the settings and an empty pan, then places the test weight at the center for a reference and at
 * left, rear, right, front and center again, removing it between positions. OnInitializeAsync
 * loads the specification and display unit and resets settings and results. RunAsync then calls
 * RunStateMachine every 200 ms, and each call consumes one pending AsyncRequest and one weight
 * sample. Settings and the shared _testResult drive the step order, and CreateRecord writes the
 * collected samples to the record service when the run finishes or is repeated.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Record;
using System.Runtime.CompilerServices;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Properties;


namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment
{
    public class EccentricityAdjustmentBaseActivity : EccentricityBaseActivity
    {
        /// <summary>
        /// Required collaborator; the constructor rejects null, and OnInitializeAsync refuses to
        /// start unless its CoreState is Connected.
        /// </summary>
        readonly ICore _core;
        /// <summary>
        /// Used to publish ConnectionRequiredEvent when reading the display unit fails with a
        /// ConnectorException, instead of failing the activity.
        /// </summary>
        IEventNotifier _eventNotifier;
        /// <summary>
        /// Created at declaration so the constructor can subscribe to its PropertyChanged event;
        /// reset to defaults on initialize, Reset and ResetInternal.
        /// </summary>
        protected EccentricityAdjustmentBaseSettings _settings = new EccentricityAdjustmentBaseSettings();
        /// <summary>
        /// Single result object shared by every step: its finished-measurement count selects the
        /// next load, unload, takeover and stability state, and it is reset rather than replaced,
        /// so EccentricityResult always returns the same instance.
        /// </summary>
        readonly EccentricityAdjustmentBaseResult _testResult = new EccentricityAdjustmentBaseResult();

        public override IEccentricityBaseResult EccentricityResult
        {
            get { return _testResult; }
        }

        public override IEccentricityBaseSettings Settings
        {
            get { return _settings; }
        }

        protected ICore Core
        {
            get { return _core; }
        }

        /// <summary>
        /// Reads the tolerance through Settings, so it changes when the settings or unit change;
        /// that is why PropertyChanged is raised for it by name after the unit is set.
        /// </summary>
        public Weight ResultTolerance
        {
            get
            {
                return Settings.Tolerance;
            }
        }

        /// <summary>
        /// Written by Reset from the balance's display unit; the settings' MeasurementUnit is
        /// tracked separately in _settings.
        /// </summary>
        public Weighing.Unit DisplayUnit = Weighing.Unit.None;

        public EccentricityAdjustmentBaseActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider,
            ICore core,
            IEventNotifier eventNotifier) :
            base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider)
        {
            if (core == null)
                throw new ArgumentNullException("core");
            _core = core;

            if (eventNotifier == null)
                throw new ArgumentNullException("eventNotifier");

            _eventNotifier = eventNotifier;

            _settings.PropertyChanged += _settings_PropertyChanged;
        }

        /// <summary>
        /// Forwards a MeasurementUnit change on the settings as a DisplayUnit change, so bindings
        /// to DisplayUnit refresh whenever SetMeasurementUnit changes the unit.
        /// </summary>
        void _settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MeasurementUnit":
                    RaisePropertyChanged("DisplayUnit");
                    break;
            }
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Initialization needs a live connection to query the specification and display unit,
            // so it stops early with ConnectionRequiredException.
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            // Clears any request and issues left from an earlier run so the first RunStateMachine
            // tick starts clean.
            AsyncRequest = AsyncRequest.None;
            PendingIssueProvider.ClearIssues();

            try
            {
                // The specification is stored in the settings before the unit and defaults are set
                // below.
                _settings.Specification = await TestSpecificationProvider.GetEccentricitySpecification(cancellationToken);
            }
            catch (UnsupportedUnitException e)
            {
                // An unsupported unit in the specification is reported as
                // InvalidOperationException carrying the localized text, keeping the original
                // exception as inner.
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, e);
            }
            
            try
            {
                // GetDisplayUnitAsync falls back to the current weight sample's unit if the direct
                // balance query throws.
                Weighing.Unit newDisplayUnit = await GetDisplayUnitAsync(cancellationToken);
                // An unsupported balance unit does not stop initialization: the error state is
                // flagged and grams are used, so the settings always get a usable unit.
                if (!newDisplayUnit.IsSupported())
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                    newDisplayUnit = Weighing.Unit.Gram;
                }

                _settings.SetMeasurementUnit(newDisplayUnit);
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception e)
            {
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }


            RaisePropertyChanged("ResultTolerance");

            // The unit is set before the defaults are reset, the same order Reset uses.
            _settings.ResetToDefaults();
            // The result is sized from the freshly reset tolerance and requested test count, so it
            // must follow ResetToDefaults.
            _testResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);
            State = EccentricityState.AwaitingSettingsConfirmation;

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override void OnDeactivate()
        {
            // Deactivating returns to the settings step without clearing the collected results;
            // HasUnsavedData reports false in this state.
            State = EccentricityState.AwaitingSettingsConfirmation;
        }

        public override bool HasUnsavedData
        {
            get
            {
                // Modified settings count as unsaved in any state.
                if (_settings.HasModifications)
                    return true;

                // In the idle, mode-switch, empty-pan and finished states nothing is unsaved;
                // otherwise any completed measurement counts.
                if (State == EccentricityState.AwaitingSettingsConfirmation ||
                    State == EccentricityState.AwaitingApprovedModeSwitch ||
                    State == EccentricityState.AwaitingPanEmptyConfirmation ||
                    State == EccentricityState.Finished)
                    return false;

                if (_testResult.NumberOfTestMeasurementsFinished > 0)
                    return true;

                return false;
            }
        }


        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // Marks the settings as submitted; RunStateMachine waits in this state for the
            // ConfirmSettings request.
            State = EccentricityState.SettingsConfirmed;
            try
            {
                // AsyncRequest is checked here before the next RunStateMachine call clears it, so
                // a Reset or Repeat set during the 200 ms delay ends the loop instead of being
                // consumed by the state machine.
                while (State != EccentricityState.Finished && 
                    AsyncRequest != AsyncRequest.Reset && 
                    AsyncRequest != AsyncRequest.Repeat)
                {
                    await RunStateMachine(cancellationToken);
                    // The delay sets the polling rate for weight samples; cancellation during it
                    // throws and reaches the catch below.
                    await Task.Delay(200, cancellationToken);
                }

                if (State == EccentricityState.Finished)
                {
                    RaiseCompleted();
                    return;
                }
                else if (AsyncRequest == AsyncRequest.Reset)
                {
                    // Reset discards settings as well as results through ResetInternal.
                    ResetInternal();
                }
                else if (AsyncRequest == AsyncRequest.Repeat)
                {
                    // Repeat first records the current samples, then clears only the results and
                    // status, so the user's settings are kept for the next run.
                    await CreateRecord(cancellationToken);

                    PendingIssueProvider.ClearIssues();
                    _testResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);
                    Result = ExecutorResult.Undefined;
                    ErrorState = ErrorState.NoError;                    
                }

                // After a Reset or Repeat the activity waits for the settings to be confirmed
                // again.
                State = EccentricityState.AwaitingSettingsConfirmation;
            }
            catch (Exception e)
            {
                // Any failure, including cancellation, aborts the run and resets settings and
                // results; only non-cancellation failures show InstrumentBusy, and the exception
                // is rethrown to the caller.
                Result = ExecutorResult.Aborted;
                ResetInternal();
                State = EccentricityState.AwaitingSettingsConfirmation;

                if(!(e is OperationCanceledException))
                    ErrorState = ErrorState.InstrumentBusy;

                throw;
            }
        }
        /// <summary>
        /// Opens the slot for the next sample using the current test weight; the position number is
        /// one past the finished count, so after 0 finished it is position 1.
        /// </summary>
        void PrepareNewMeasurement()
        {
            _testResult.SetNewMeasurement(_settings.TestWeight, _testResult.NumberOfTestMeasurementsFinished + 1);
        }

        /// <summary>
        /// Maps the finished count to the position where the weight must be placed next: 0 → center
        /// reference, 1 → left, 2 → rear, 3 → right, 4 → front, 5 → center; any other count also
        /// gives center.
        /// </summary>
        EccentricityState GetNextLoadState()
        {
            switch (_testResult.NumberOfTestMeasurementsFinished)
            {
                case 0: return EccentricityState.AwaitingLoadCenterReference;
                case 1: return EccentricityState.AwaitingLoadLeft;
                case 2: return EccentricityState.AwaitingLoadRear;
                case 3: return EccentricityState.AwaitingLoadRight;
                case 4: return EccentricityState.AwaitingLoadFront;
                case 5: return EccentricityState.AwaitingLoadCenter;

                default: return EccentricityState.AwaitingLoadCenter;
            }
        }

        /// <summary>
        /// Maps the finished count to the position the weight must be removed from, which is the
        /// one just measured: 1 → center reference through 6 → center; 0 or any other count gives
        /// center.
        /// </summary>
        EccentricityState GetNextUnloadState()
        {
            switch (_testResult.NumberOfTestMeasurementsFinished)
            {
                case 1: return EccentricityState.AwaitingUnloadCenterReference;
                case 2: return EccentricityState.AwaitingUnloadLeft;
                case 3: return EccentricityState.AwaitingUnloadRear;
                case 4: return EccentricityState.AwaitingUnloadRight;
                case 5: return EccentricityState.AwaitingUnloadFront;
                case 6: return EccentricityState.AwaitingUnloadCenter;

                default: return EccentricityState.AwaitingUnloadCenter;
            }
        }

        /// <summary>
        /// Same position mapping as GetNextLoadState, for the state that waits for the user's
        /// TakeWeight request.
        /// </summary>
        EccentricityState GetNextAwaitWeightTakeOverState()
        {
            switch (_testResult.NumberOfTestMeasurementsFinished)
            {
                case 0: return EccentricityState.AwaitingWeightTakeoverRequestCenterReference;
                case 1: return EccentricityState.AwaitingWeightTakeoverRequestLeft;
                case 2: return EccentricityState.AwaitingWeightTakeoverRequestRear;
                case 3: return EccentricityState.AwaitingWeightTakeoverRequestRight;
                case 4: return EccentricityState.AwaitingWeightTakeoverRequestFront;
                case 5: return EccentricityState.AwaitingWeightTakeoverRequestCenter;

                default: return EccentricityState.AwaitingWeightTakeoverRequestCenter;
            }
        }

        /// <summary>
        /// Same position mapping as GetNextLoadState, for the state that waits for a stable reading
        /// after TakeWeight.
        /// </summary>
        EccentricityState GetNextAwaitingLoadStability()
        {
            switch (_testResult.NumberOfTestMeasurementsFinished)
            {
                case 0: return EccentricityState.AwaitingLoadStabilityCenterReference;
                case 1: return EccentricityState.AwaitingLoadStabilityLeft;
                case 2: return EccentricityState.AwaitingLoadStabilityRear;
                case 3: return EccentricityState.AwaitingLoadStabilityRight;
                case 4: return EccentricityState.AwaitingLoadStabilityFront;
                case 5: return EccentricityState.AwaitingLoadStabilityCenter;

                default: return EccentricityState.AwaitingLoadStabilityCenter;
            }
        }
		
        /// <summary>
        /// Virtual seam for the sample source; RunStateMachine takes exactly one sample per tick
        /// through it.
        /// </summary>
        protected virtual async Task<PRIRONOR.Calralio.Balance.Weighing.IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            return await WeightProvider.GetCurrentWeight(cancellationToken);
        }

        /// <exception cref="ConnectorException">Connection broken</exception>
        /// <exception cref="OperationCanceledException">operation canceled</exception>
        /// <exception cref="TimeoutException">operation timed out</exception>
        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // Reads and clears the request in one place so each user request acts on at most one
            // tick; a request arriving later waits for the next tick.
            AsyncRequest asyncRequest = AsyncRequest;
            AsyncRequest = AsyncRequest.None;

             //Check if undo request aborts last weight take over
            if (asyncRequest == AsyncRequest.Undo && 
                _testResult.TestMeasurements.Any())
            {
                // After the last sample is undone, an empty result goes to a dedicated undo state
                // that first waits for the pan to be cleared; otherwise the user must unload the
                // position of the remaining last sample.
                _testResult.UndoAddWeightSample();
                State = _testResult.NumberOfTestMeasurementsFinished == 0
                    ? EccentricityState.AwaitingLoadCenterReferenceUndo
                    : GetNextUnloadState();
            }

            // The sample is read before the switch, so every state, including the settings and
            // empty-pan steps, polls the balance.
            IWeightSample currentWeightSample = await GetCurrentWeight(cancellationToken);
                
            bool isInLoadRange = false;
            // In ReadyToFinish the sample is not checked, the error state is left as it is, and
            // isInLoadRange stays false.
            if (State != EccentricityState.ReadyToFinish)
            {
                // A unit mismatch is ignored while the service mode is switching; otherwise it
                // sets WrongBalanceUnit and, if the new unit is supported, adopts it for the
                // settings.
                if (currentWeightSample.DisplayUnit != Weighing.Unit.None &&
                    currentWeightSample.DisplayUnit != _settings.MeasurementUnit &&
                    State != EccentricityState.SwitchingMode &&
                    State != EccentricityState.AwaitingApprovedModeSwitch)
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                    if (currentWeightSample.DisplayUnit.IsSupported())
                        _settings.SetMeasurementUnit(currentWeightSample.DisplayUnit);
                }
                else if (
                    (currentWeightSample.Reading == null ||
                    currentWeightSample.LoadRange != LoadRange.Normal) && 
                    State != EccentricityState.SwitchingMode &&  
                    State != EccentricityState.AwaitingApprovedModeSwitch &&
                    State != EccentricityState.AwaitingWeightTakeoverRequestCenterReference)
                {
                    ErrorState = ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = ErrorState.NoError;

                    // In range means the reading lies within the allowance around
                    // ReferenceCenterWeight; the allowance is the test weight in grams times
                    // TargetWeightTolerance, so 200 g with 0.1 gives 20 g.
                    if (currentWeightSample.Reading != null)
                        isInLoadRange = currentWeightSample.Reading.IsInRange(
                            _settings.ReferenceCenterWeight,
                            new Weight(_settings.TestWeight.Gram * _settings.TargetWeightTolerance));
                }
            }

            switch (State)
            {
                case EccentricityState.SettingsConfirmed:
                    if (asyncRequest == AsyncRequest.ConfirmSettings)
                    {
                        // Confirming settings resets the result to the confirmed tolerance and
                        // test count, then opens the first measurement slot if none is pending.
                        _testResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);

                        if(_testResult.PendingMeasurement == null)
                            PrepareNewMeasurement();

                        try
                        {
                            // A unit mismatch flagged before confirmation is cleared here, because
                            // the unit is read again after the mode switch below.
                            if (ErrorState == ErrorState.WrongBalanceUnit)
                                ErrorState = ErrorState.NoError;

                            // The mode switch reports progress through State, which is why the
                            // unit and weight checks above skip SwitchingMode and
                            // AwaitingApprovedModeSwitch.
                            await EnsureModeAsync(cancellationToken);
                        }
                        catch (ConnectorException)
                        {
                            // A lost connection moves to ReadyToFinish, so the run still waits for
                            // Finish and writes a record.
                            Result = ExecutorResult.Aborted;
                            State = EccentricityState.ReadyToFinish;
                            break;
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancellation ends the run directly as Finished and raises completion
                            // here; RunAsync then raises completion again when its loop sees
                            // Finished.
                            Result = ExecutorResult.Aborted;
                            State = EccentricityState.Finished;
                            RaiseCompleted();
                            break;
                        }

                        // The start status is captured now, so CreateRecord can pair it with the
                        // status read at the end.
                        await StartStatusRecord(cancellationToken);

                        Weighing.Unit confirmedUnit = await GetDisplayUnitAsync(cancellationToken);
                        if (confirmedUnit.IsSupported())
                            _settings.SetMeasurementUnit(confirmedUnit);
                        else
                            ErrorState = ErrorState.WrongBalanceUnit;
                        // The unit may have changed, so the tolerance shown in that unit is
                        // refreshed.
                        RaisePropertyChanged("ResultTolerance");
                        State = EccentricityState.AwaitingPanEmptyConfirmation;
                    }
                    break;

                case EccentricityState.AwaitingPanEmptyConfirmation:
                    if (asyncRequest == AsyncRequest.ConfirmEmptyPan)
                    {
                        // Zeroing is shown as its own state while the balance call runs; the tick
                        // does not end until the call returns.
                        State = EccentricityState.Zeroing;

                        try
                        {
                            // A separate token source is cancelled through the registration when
                            // the outer token is cancelled; both are disposed as soon as zeroing
                            // returns.
                            using (var SubTaskCancellationToken = new CancellationTokenSource())
                            {
                                using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                                    await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                             }
                        }
                        catch (ConnectorException)
                        {
                            // Connection loss and cancellation abort the run, a timeout is
                            // reported as Error, and all three go to ReadyToFinish.
                            Result = ExecutorResult.Aborted;
                            State = EccentricityState.ReadyToFinish;
                            break;
                        }
                        catch (OperationCanceledException)
                        {
                            Result = ExecutorResult.Aborted;
                            State = EccentricityState.ReadyToFinish;
                            break;
                        }
                        catch (TimeoutException)
                        {
                            Result = ExecutorResult.Error;
                            State = EccentricityState.ReadyToFinish;
                            break;
                        }

                        // jump to first loading
                        State = GetNextLoadState();
                    }
                    break;

                case EccentricityState.AwaitingLoadCenterReferenceUndo:
                    // After undoing the last sample the weight must first leave the range before
                    // the center reference can be loaded again.
                    if (!isInLoadRange)
                    {
                        State = EccentricityState.AwaitingLoadCenterReference;
                    }
                    break;

                case EccentricityState.AwaitingLoadCenterReference:
                case EccentricityState.AwaitingLoadLeft:
                case EccentricityState.AwaitingLoadRear:
                case EccentricityState.AwaitingLoadRight:
                case EccentricityState.AwaitingLoadFront:
                case EccentricityState.AwaitingLoadCenter:
                    // Placing the weight so that the reading lies within the allowance moves on to
                    // waiting for the user's TakeWeight request for that position.
                    if (isInLoadRange)
                    {
                        // if load is within allowed range
                        State = GetNextAwaitWeightTakeOverState();
                    }
                    break;

                case EccentricityState.AwaitingWeightTakeoverRequestCenterReference:
                    // The reference takeover ignores both isInLoadRange and stability, and always
                    // collects the sample in the stability state below.
                    if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        State = EccentricityState.AwaitingLoadStabilityCenterReference;
                    }
                    break;

                case EccentricityState.AwaitingWeightTakeoverRequestLeft:
                case EccentricityState.AwaitingWeightTakeoverRequestRear:
                case EccentricityState.AwaitingWeightTakeoverRequestRight:
                case EccentricityState.AwaitingWeightTakeoverRequestFront:
                case EccentricityState.AwaitingWeightTakeoverRequestCenter:
                    // Taking the weight out of range returns to the load step for the same
                    // position before a sample is taken.
                    if (!isInLoadRange)
                    {
                        State = GetNextLoadState();
                        break;
                    }

                    if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        // An unstable reading does not discard the request; the next ticks wait in
                        // the stability state and take the sample there.
                        if(!currentWeightSample.IsStable)
                        {
                            State = GetNextAwaitingLoadStability();
                            break;
                        } 

                        _testResult.SetPendingMeasurement(currentWeightSample);

                        // After the sample, compares the finished count with the requested count:
                        // while fewer are done the weight must be unloaded and the next slot is
                        // opened; otherwise the overall result decides Passed or Failed.
                        if (_testResult.NumberOfTestMeasurementsFinished < _settings.NumberOfTestsRequested)
                        {
                            State = GetNextUnloadState();
                            PrepareNewMeasurement();
                        }
                        else
                        {
                            Result = _testResult.TestResult == TestResult.Passed
                                         ? ExecutorResult.Passed : ExecutorResult.Failed;
                            State = EccentricityState.ReadyToFinish;
                        }
                    }
                    break;

                case EccentricityState.AwaitingLoadStabilityCenterReference:
                    if (currentWeightSample.IsStable)
                    {
                        // The stable center reading becomes ReferenceCenterWeight, the value every
                        // later isInLoadRange check is measured against.
                        _testResult.SetPendingMeasurement(currentWeightSample);
                        _settings.ReferenceCenterWeight = currentWeightSample.Reading;

                        // The reference step always continues to unloading, without comparing
                        // against the requested test count.
                        State = GetNextUnloadState();
                        PrepareNewMeasurement();
                    }
                    break;

                case EccentricityState.AwaitingLoadStabilityLeft:
                case EccentricityState.AwaitingLoadStabilityRear:
                case EccentricityState.AwaitingLoadStabilityRight:
                case EccentricityState.AwaitingLoadStabilityFront:
                case EccentricityState.AwaitingLoadStabilityCenter:
                    // Leaving the range while waiting for stability returns to the load step for
                    // the same position; the tick ends there.
                    if (!isInLoadRange)
                    {
                        State = GetNextLoadState();
                        return;
                    }

                    // A stable reading is taken automatically here, with no further TakeWeight
                    // request needed.
                    if(currentWeightSample.IsStable)
                    {
                        _testResult.SetPendingMeasurement(currentWeightSample);

                        if (_testResult.NumberOfTestMeasurementsFinished < _settings.NumberOfTestsRequested)
                        {
                            State = GetNextUnloadState();
                            PrepareNewMeasurement();
                        }
                        else
                        {
                            Result = _testResult.TestResult == TestResult.Passed
                                         ? ExecutorResult.Passed : ExecutorResult.Failed;
                            State = EccentricityState.ReadyToFinish;
                        }

                    }
                    break;

                case EccentricityState.AwaitingUnloadCenterReference:
                case EccentricityState.AwaitingUnloadLeft:
                case EccentricityState.AwaitingUnloadRear:
                case EccentricityState.AwaitingUnloadRight:
                case EccentricityState.AwaitingUnloadFront:
                case EccentricityState.AwaitingUnloadCenter:
                    // Unloading is complete once the reading leaves the range around the
                    // reference; the finished count then selects the next position to load.
                    if (!isInLoadRange)
                    {
                        State = GetNextLoadState();
                    }
                    break;

                case EccentricityState.ReadyToFinish:
                    // The record is written only on the Finish request; the loop in RunAsync then
                    // sees Finished and raises completion.
                    if (asyncRequest == AsyncRequest.Finish)
                    {
                        await CreateRecord(cancellationToken);
                        State = EccentricityState.Finished;
                    }
                    break;
                default: break;
            }
        }

        /// <exception cref="ConnectorException">Connection broken</exception>
        /// <exception cref="OperationCanceledException">operation canceled</exception>
        public virtual async Task EnsureModeAsync(CancellationToken cancellationToken)
        {
            // Requests service mode; the callback sets SwitchingMode once the mode is approved and
            // AwaitingApprovedModeSwitch while it is still pending.
            await BalanceModeManager.EnsureModeAsync(
                BalanceMode.Service,
                state =>
                {
                    State = (state == BalanceModeManagerState.BalanceModeApproved)
                                ? EccentricityState.SwitchingMode
                                : EccentricityState.AwaitingApprovedModeSwitch;
                },
                cancellationToken);
        }

        public override void ResetSettingsToDefault()
        {
            _settings.ResetToDefaults();
        }


        /// <summary>
        /// Clears issues, settings, results and status together; used by the Reset path and after
        /// any failure in RunAsync.
        /// </summary>
        protected override void ResetInternal()
        {
            PendingIssueProvider.ClearIssues();
            _settings.ResetToDefaults();
            _testResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);
            Result = ExecutorResult.Undefined;
            ErrorState = ErrorState.NoError;
        }

        public override async void Reset()
        {
            // Only in the settings step does Reset re-read the balance unit; any failure or
            // unsupported unit returns early without calling base.Reset.
            if (State == EccentricityState.AwaitingSettingsConfirmation)
            {
                try
                {
                    // The query uses the activity's own token source rather than a passed-in
                    // token.
                    DisplayUnit = await GetDisplayUnitAsync(CancellationTokenSource.Token);
                }
                catch (ConnectorException)
                {
                    _eventNotifier.Publish(new ConnectionRequiredEvent());
                    return;
                }
                catch (Exception)
                {
                    ErrorState = ErrorState.InstrumentBusy;
                    return;
                }
                if (!DisplayUnit.IsSupported())
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                    return;
                }

                ErrorState = ErrorState.NoError;
                _settings.SetMeasurementUnit(DisplayUnit);
                // The unit is set before the defaults are reset, matching the order in
                // OnInitializeAsync.
                _settings.ResetToDefaults();
            }

            base.Reset();
        }

        public override bool CanUndo()
        {
            // Undo needs at least one finished measurement and is never offered in the settings
            // step.
            if (State == EccentricityState.AwaitingSettingsConfirmation)
                return false;

            if (_testResult.NumberOfTestMeasurementsFinished < 1)
                return false;

            return true;
        }

        public override void TakeWeight()
        {
            // TakeWeight is accepted only in the takeover request states; anywhere else it throws,
            // so no stray request reaches the state machine.
            if (State != EccentricityState.AwaitingWeightTakeoverRequestCenterReference &&
                State != EccentricityState.AwaitingWeightTakeoverRequestLeft &&
                State != EccentricityState.AwaitingWeightTakeoverRequestRear &&
                State != EccentricityState.AwaitingWeightTakeoverRequestRight &&
                State != EccentricityState.AwaitingWeightTakeoverRequestFront &&
                State != EccentricityState.AwaitingWeightTakeoverRequestCenter &&
                State != EccentricityState.AwaitingEmptyTakeoverRequest)
                throw new InvalidOperationException();

            // The request is handled on the next RunStateMachine tick, not immediately.
            AsyncRequest = AsyncRequest.TakeWeight;
        }

        async Task StartStatusRecord(CancellationToken cancellationToken)
        {
            // Both start statuses are kept on the activity until CreateRecord appends them.
            BalanceStartStatus = await RecordHelper.GetBalanceStatusAtStartAsync(Balance, cancellationToken);
            AdjustmentStartStatus = await RecordHelper.GetAdjustmentStatusAtStartAsync(Balance, cancellationToken);
        }

        async Task CreateRecord(CancellationToken cancellationToken)
        {
            // The record is named after the runtime type, so a derived activity gets its own
            // record name.
            RecordService.StartRecord(GetType().FullName);
            RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
            RecordService.AppendPart(BalanceStartStatus);
            RecordService.AppendPart(AdjustmentStartStatus);

            // The end statuses are read from the balance only now, after the measurements.
            var endBalanceStatus =  await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken);
            RecordService.AppendPart(endBalanceStatus);
            var endAdjustmentStatus = await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken);
            RecordService.AppendPart(endAdjustmentStatus);


            var measurementResult = new FormattedResult();
            measurementResult.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
            measurementResult.AppendParameter(new Parameter { Key = "Balance:TestWeightTitle", Value = FormatWeight(_settings.TestWeight) });
            measurementResult.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(_settings.Tolerance) });
            measurementResult.AppendTitle(new Title { Key = "Balance:Measurement" });
            measurementResult.AppendTableHeader(new TableHeader3
                                                    {
                                                        Keys = new[]
                                                                   {
                                                                       "Balance:Nr",
                                                                       "Balance:Weight",
                                                                       "Balance:Deviation",
                                                                       "Balance:Position",
                                                                       "Balance:Timestamp"
                                                                   }
                                                    });

            // One table row per stored measurement, in the order they are held in the result.
            foreach (EccentricityBaseMeasurement measurement in _testResult.TestMeasurements)
            {
                string position;
                switch (measurement.Position)
                {
                    // Positions 1 and 6 are both the center, matching the reference and final
                    // center steps; any unknown position is left blank.
                    case 1:
                    case 6:
                        position = Text.Center;
                        break;
                    case 2:
                        position = Text.Left;
                        break;
                    case 3:
                        position = Text.Back;
                        break;
                    case 4:
                        position = Text.Right;
                        break;
                    case 5:
                        position = Text.Front;
                        break;
                    default:
                        position = string.Empty;
                        break;
                }

                // A measurement without a timestamp shows the localized "not available" text.
                string timestamp = Text.NA;
                if (measurement.Timestamp != null)
                    timestamp = measurement.Timestamp.ToString();
                measurementResult.AppendTableRow(new TableRow3
                                                     {
                                                         Values = new[]
                                                                      {
                                                                          measurement.Position.ToString(),
                                                                          FormatWeight(measurement.MeasurementWeight),
                                                                          FormatWeight(measurement.Deviation),
                                                                          position,
                                                                          timestamp
                                                                      }
                                                     });
            }

            measurementResult.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
            // The overall deviation and the tolerance are written together so the record shows
            // what the pass or fail was judged against.
            measurementResult.AppendParameter(new Parameter { Key = "Balance:Deviation", Value = FormatWeight(_testResult.EccentricityDeviationAbs) });
            measurementResult.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(_settings.Tolerance) });

            RecordService.AppendPart(measurementResult);
            RecordService.FinishRecord(null);
        }
        
        /// <summary>
        /// The direct balance query uses the activity's CancellationTokenSource token; any
        /// exception from it falls back to the unit of a current weight sample read with the passed
        /// token, and a failure there propagates to the caller.
        /// </summary>
        protected async Task<Weighing.Unit> GetDisplayUnitAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await Balance.GetDisplayUnitAsync(CancellationTokenSource.Token);
            }
            catch
            {
                return (await WeightProvider.GetCurrentWeight(cancellationToken)).DisplayUnit;
            }
        }


    }
}
