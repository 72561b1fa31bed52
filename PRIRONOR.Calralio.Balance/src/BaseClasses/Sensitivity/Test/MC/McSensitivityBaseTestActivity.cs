/*
 * Runs a three-weighing sensitivity test on a balance as a state machine, then writes the outcome
 * to a record and, when a handler is given, to a customer report. Each RunStateMachine call takes
 * the pending AsyncRequest, reads the current weight sample, works out ErrorState and the load and
 * unload flags, and then moves State on by at most one step. The steps are mode switch, zeroing,
 * an empty-pan weighing, a weighing with the test weight loaded and a weighing after it is
 * removed. One StabilizationTimer serves all three weighings; when its IsFinished changes it calls
 * TakeWeight, which posts the same TakeWeight request a user can send, so timed and manual
 * takeovers share one path. OnInitializeAsync must run before the state machine, because it loads
 * the specification, resets the result and subscribes the timer and result handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC
{
    /// <summary>
    /// Abstract base class for sensitivity test activities for mass comparator.
    /// Contains all sensitivity specific logic that forms the basis both for the activity itself and
    ///  for calibration procedures. It provides weighing logic for sensitivity tests independent
    ///  of a user interface.
    /// </summary>
    public abstract class McSensitivityBaseTestActivity : SensitivityTestBaseActivity
    {
        #region Constants

        /// <summary>
        /// Defines the acceptable deviation from a specific weight to accept the request.
        /// </summary>
        private static readonly decimal Deflection = (decimal)0.1;

        #endregion

        #region Member

        /// <summary>
        /// Checked for null in the constructor; its IsApprovedModel is read on each activation
        /// before the balance itself is asked.
        /// </summary>
        private readonly IBalanceInfo _balanceInfo;

        /// <summary>
        /// When false, each balance check in RunStateMachine also reads the load cell temperature;
        /// when true, every weighing is stored with a null temperature.
        /// </summary>
        private bool _isApprovedModel;

        /// <summary>
        /// Holds the pending measurement and its three weighings; being readonly, it stays the same
        /// instance whose PropertyChanged is subscribed in OnInitializeAsync.
        /// </summary>
        private readonly McSensitivityTestResult _testResult = new McSensitivityTestResult();

        /// <summary>
        /// OnInitializeAsync assigns its Specification; ReferenceWeight, TestWeightD, Tolerance,
        /// StabilizationTime and AutoStartSelection from it drive the measurement and both reports.
        /// </summary>
        protected McSensitivityTestSettings _settings = new McSensitivityTestSettings();

        /// <summary>
        /// Shared countdown for all three weighings: Initialize starts it, Stop is called when a
        /// weighing is interrupted, and End is called when the weight is taken.
        /// </summary>
        private readonly StabilizationTimer _stabilizationTimer = new StabilizationTimer();
        /// <summary>
        /// Created for each zeroing and disposed by its using block; a registration on the run's
        /// token cancels it, so cancelling the run also cancels SetBalanceToZeroAsync.
        /// </summary>
        private CancellationTokenSource _subTaskCancellationToken;

        /// <summary>
        /// The state to return to once a NoValidWeight error clears; all five takeover states write
        /// it before switching to AwaitingWeightTakeoverRequestNoValidWeight.
        /// </summary>
        private SensitivityState _currentStateDuringOverload;

        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        /// <summary>
        /// True exactly when a report file handler was passed, so CreateRecord and OnCancelAsync
        /// test this flag instead of the handler.
        /// </summary>
        private readonly bool _needsCustomerReportEntry;

        #endregion

        #region Properties

        public override SensitivityTestBaseResult SensitivityTestResult => _testResult;
        public override SensitivityTestBaseSettings Settings => _settings;
        /// <summary>
        /// Both typed views return the same _testResult object that SensitivityTestResult exposes
        /// through its base type.
        /// </summary>
        public McSensitivityTestResult McSensitivityTestResult => (McSensitivityTestResult)SensitivityTestResult;
        internal McSensitivityTestSettings McSensitivityTestSettings => (McSensitivityTestSettings)Settings;

        /// <summary>
        /// These three flags show which weighings are stored; the Undo handling in RunStateMachine
        /// uses them to pick the step to go back to.
        /// </summary>
        public bool EmptyPanVisible => _testResult.EmptyPanWeighing != null;
        public bool WithTestWgtVisible => _testResult.TestWeightWeighing != null;
        public bool WoTestWgtVisible => _testResult.WithoutTestWeightWeighing != null;

        /// <summary>
        /// Weight value of the empty pan on the left side (weighpan with tarewheel)
        /// </summary>
        public Weight WithoutTestWeightWeighing => _testResult.WithoutTestWeightWeighing;

        /// <summary>
        /// Each timestamp and temperature property is null while no measurement exists, through the
        /// null-conditional after the cast.
        /// </summary>
        public override DateTime? Timestamp => ((McSensitivityTestMeasurement)_testResult.TestWeightMeasurement)?.Timestamp;
        public DateTime? TimestampWithTestWgt => ((McSensitivityTestMeasurement)_testResult.TestWeightMeasurement)?.TimestampWithTestWgt;
        public DateTime? TimestampWoTestWgt => ((McSensitivityTestMeasurement)_testResult.TestWeightMeasurement)?.TimestampWoTestWgt;

        /// <summary>
        /// Temperature of the load cell when the empty pan is placed on the scale
        /// </summary>
        public decimal? TemperatureEmptyPan => ((McSensitivityTestMeasurement)_testResult.TestWeightMeasurement)?.TemperatureEmptyPan;

        /// <summary>
        /// Temperature of the load cell when the weight is placed on the scale
        /// </summary>
        public decimal? TemperatureWithTestWgt => ((McSensitivityTestMeasurement)_testResult.TestWeightMeasurement)?.TemperatureWithTestWgt;

        /// <summary>
        /// Temperature of the load cell when the empty pan is placed on the scale
        /// </summary>
        public decimal? TemperatureWoTestWgt => ((McSensitivityTestMeasurement)_testResult.TestWeightMeasurement)?.TemperatureWoTestWgt;

        /// <summary>
        /// Difference and Deviation read TestWeightMeasurement without a null check, so they need a
        /// measurement to exist.
        /// </summary>
        public override Weight Difference => _testResult.TestWeightMeasurement.Difference;

        public override Weight Deviation => _testResult.TestWeightMeasurement.Deviation;

        /// <summary>
        /// Integer with the time that the balance had been stable during stabilization time
        /// </summary>
        public int StabilizationTimeCounter => _stabilizationTimer.Counter;

        #endregion

        #region Constructor

        /// <summary>
        /// Only balanceInfo is checked here and the other services go to the base; the optional
        /// report handler decides _needsCustomerReportEntry.
        /// </summary>
        public McSensitivityBaseTestActivity(IRecordService recordService, IBalance balance, IBalanceInfo balanceInfo, IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICustomerReportFileHandler customerReportFileHandler = null)
            : base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
        {
            if (balanceInfo == null)
            {
                throw new ArgumentNullException(nameof(balanceInfo));
            }

            _balanceInfo = balanceInfo;
            _needsCustomerReportEntry = (customerReportFileHandler != null);
            _customerReportFileHandler = customerReportFileHandler;
        }

        #endregion

        #region Abstract implementation

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Yields first, so the rest of the setup runs as a continuation instead of
            // synchronously inside the caller.
            await Task.Yield();

            // Needs a connected core and throws ConnectionRequiredException otherwise, before any
            // state is touched.
            if (Core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            // Drops any request left over from an earlier run, so RunStateMachine does not act on
            // it.
            AsyncRequest = AsyncRequest.None;

            PendingIssueProvider.ClearIssues();

            try
            {
                McSensitivityTestSettings settings = _settings;

                settings.Specification = await TestSpecificationProvider.GetMcSensitivityTestSpecification(cancellationToken);
            }
            catch (UnsupportedUnitException ex)
            {
                // A unit the specification uses but that is not supported becomes an
                // InvalidOperationException with a localized message, keeping the original as
                // inner exception.
                throw new InvalidOperationException(Properties.Text.UnitDefinedInDsmNotSupported, ex);
            }

            // The reset comes only after the specification has been assigned; if loading throws,
            // the earlier result and subscriptions stay as they were.
            ResetInternal();

            // Both handlers are attached only after the setup has succeeded.
            _testResult.PropertyChanged += _testResult_PropertyChanged;
            _stabilizationTimer.PropertyChanged += _stabilizationTimer_PropertyChanged;
        }

        /// <summary>
        /// Passes on changes of the three weighings under the same property names; other result
        /// properties are not passed on.
        /// </summary>
        protected override void _testResult_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(McSensitivityTestResult.EmptyPanWeighing):
                    RaisePropertyChanged(nameof(McSensitivityTestResult.EmptyPanWeighing));
                    break;
                case nameof(McSensitivityTestResult.TestWeightWeighing):
                    RaisePropertyChanged(nameof(McSensitivityTestResult.TestWeightWeighing));
                    break;
                case nameof(McSensitivityTestResult.WithoutTestWeightWeighing):
                    RaisePropertyChanged(nameof(McSensitivityTestResult.WithoutTestWeightWeighing));
                    break;
            }
        }

        private void _stabilizationTimer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(StabilizationTimer.Counter):
                    // Each counter tick is raised as a change of State, so listeners of State are
                    // notified on every tick.
                    RaisePropertyChanged(nameof(State));
                    break;
                case nameof(StabilizationTimer.IsFinished):
                    // When the timer finishes, the weight is taken just as if the user had asked;
                    // TakeWeight throws InvalidOperationException if State is not then one of its
                    // five takeover states.
                    TakeWeight();
                    break;
            }
        }

        public override bool HasUnsavedData
        {
            get
            {
                // An uninitialized activity has nothing to save. Modified settings count even
                // before any weighing; otherwise unsaved data means at least one of the three
                // weighings of the current measurement is stored.
                if (State == SensitivityState.Uninitialized)
                {
                    return false;
                }

                if (_settings.HasModifications)
                {
                    return true;
                }

                if (_testResult.TestWeightMeasurement == null)
                {
                    return false;
                }

                return _testResult.TestWeightMeasurement?.EmptyPanWeighing != null || _testResult.TestWeightMeasurement?.TestWeightWeighing != null || ((McSensitivityTestMeasurement)_testResult.TestWeightMeasurement)?.WithoutTestWeightWeighing != null;
            }
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // The cached flag is used first; only a non-approved answer is checked again with the
            // balance.
            _isApprovedModel = _balanceInfo.IsApprovedModel;

            if (!_isApprovedModel)
            {
                try
                {
                    _isApprovedModel = await Balance.IsApprovedModel(cancellationToken);
                }
                catch (ConnectorException)
                {
                    // A connector failure does not throw: the activity is marked InstrumentBusy
                    // and Finished, and completes after base activation below.
                    ErrorState = Test.ErrorState.InstrumentBusy;
                    State = SensitivityState.Finished;
                }
                catch (Exception ex)
                {
                    // Any other failure is thrown again, wrapped with the localized
                    // busy-instrument instruction.
                    throw new Exception(Calralio.Balance.Properties.Text.InstrumentBusyInstruction, ex);
                }
            }
            
            await base.OnActivatedAsync(cancellationToken);

            // Completion is raised only for the busy case set above, where Result is still
            // Undefined.
            if (State == SensitivityState.Finished && Result == ExecutorResult.Undefined && ErrorState == Test.ErrorState.InstrumentBusy)
            {
                RaiseCompleted();
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Does one step per call: take the request, apply Undo, sample the balance, compute
        /// ErrorState and the range flags, then act on State. A request that does not match the
        /// current state is lost, because AsyncRequest is cleared before the switch.
        /// </summary>
        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // capture user input (and remove it so the value can not beapplied multiple times)
            AsyncRequest asyncRequest = AsyncRequest;
            AsyncRequest = AsyncRequest.None;

            // handle user inputs
            if (asyncRequest == AsyncRequest.Undo && _testResult.TestWeightMeasurement != null)
            {
                // After UndoAddWeightSample, State is chosen from what is still stored. With the
                // test-weight weighing present the next step is the without-weight takeover, with
                // only the empty pan it is the test-weight takeover, and with nothing it is
                // pan-empty confirmation. The switch below already runs in the chosen state in
                // this same call.
                _testResult.UndoAddWeightSample();

                if (WithTestWgtVisible)
                {
                    State = SensitivityState.AwaitingWithoutWeightTakeoverRequest;
                }
                else if (EmptyPanVisible)
                {
                    State = SensitivityState.AwaitingWeightTakeoverRequest;
                }
                else
                {
                    State = SensitivityState.AwaitingPanEmptyConfirmation;
                }
            }

            // get current balance status
            IWeightSample currentWeightSample = await WeightProvider.GetCurrentWeight(cancellationToken);

            // Both flags stay false and the temperature stays null unless a valid reading passes
            // the checks below, so no load or unload is ever detected on an error.
            bool isInLoadRange = false;
            bool isInUnloadRange = false;
            decimal? currentCellTemperature = null;

            // In ReadyToFinish and SettingsConfirmed the balance is not checked, and ErrorState
            // keeps its previous value.
            if (State != SensitivityState.ReadyToFinish && State != SensitivityState.SettingsConfirmed)
            {
                if (_isApprovedModel == false)
                {
                    try
                    {
                        // Read only for non-approved models; otherwise the weighings are stored
                        // with a null temperature.
                        currentCellTemperature = await Balance.GetLoadCellTemperature(cancellationToken);
                    }
                    catch (NullReferenceException)
                    {
                    }
                }

                // Unit.None passes, so a sample without a display unit is not a unit mismatch; a
                // unit error wins over a missing or out-of-range reading.
                if (currentWeightSample.DisplayUnit != Unit.None && currentWeightSample.DisplayUnit != Settings.MeasurementUnit)
                {
                    ErrorState = Test.ErrorState.WrongBalanceUnit;
                }
                else if ((currentWeightSample.Reading == null || currentWeightSample.LoadRange != LoadRange.Normal) && State != SensitivityState.SwitchingMode)
                {
                    // A missing reading or a LoadRange other than Normal is an error, except while
                    // SwitchingMode.
                    ErrorState = Test.ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = Test.ErrorState.NoError;

                    if (currentWeightSample.Reading != null)
                    {
                        
                        // Deflection sets both windows at 10% of the test weight. With a
                        // TestWeight of 200 g, IsInRange gets a tolerance Weight built from 20,
                        // and unload is detected once the reading is 180 g or less.
                        isInLoadRange = currentWeightSample.Reading.IsInRange(TestWeight, new Weight((TestWeight.Gram * Deflection)));
                        isInUnloadRange = currentWeightSample.Reading.Gram <= TestWeight.Gram - TestWeight.Gram * Deflection;
                    }
                }
            }

            switch (State)
            {
                // base states

                case SensitivityState.SettingsConfirmed:

                    if (asyncRequest == AsyncRequest.ConfirmSettings)
                    {
                        // The result is reset with the configured tolerance before the mode
                        // switch, and a measurement is created only if PendingMeasurement is still
                        // null afterwards.
                        _testResult.Reset(Settings.Tolerance);
                        // If the mode switch fails, State stays SettingsConfirmed, and because the
                        // request was used up the user must confirm again.
                        if (await SwitchBalanceMode(cancellationToken))
                        {
                            if (_testResult.PendingMeasurement == null)
                            {
                                _testResult.SetNewMeasurement(_settings.ReferenceWeight, _settings.TestWeightD);
                            }

                            State = SensitivityState.AwaitingPanEmptyConfirmation;
                        }
                    }

                    break;

                case SensitivityState.AwaitingPanEmptyConfirmation:

                    if (asyncRequest == AsyncRequest.ConfirmPanEmpty)
                    {
                        try
                        {
                            // The registration links the local source to the run's token, so
                            // cancelling the run cancels zeroing; the registration and the source
                            // are both disposed when the block ends.
                            using ((_subTaskCancellationToken = new CancellationTokenSource()))
                            using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                            {
                                State = SensitivityState.Zeroing;

                                await Balance.SetBalanceToZeroAsync(_subTaskCancellationToken.Token);

                                State = SensitivityState.AwaitingPanEmpty;
                            }
                        }
                        catch (ConnectorException)
                        {
                            // A connector failure ends the test as Timeout in ReadyToFinish and is
                            // also passed on to the caller, unlike a timeout or a cancellation.
                            Result = ExecutorResult.Timeout;
                            State = SensitivityState.ReadyToFinish;
                            throw;
                        }
                        catch (TimeoutException)
                        {
                            Result = ExecutorResult.Timeout;
                            State = SensitivityState.ReadyToFinish;
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancellation is recorded as Aborted and not passed on.
                            Result = ExecutorResult.Aborted;
                            State = SensitivityState.ReadyToFinish;
                        }
                    }

                    break;

                case SensitivityState.AwaitingPanEmpty:

                    // Starts the stabilization countdown for the empty pan; when it finishes,
                    // TakeWeight moves the test on to AwaitingEmptyStability.
                    _stabilizationTimer.Initialize(McSensitivityTestSettings.StabilizationTime, 1000);

                    State = SensitivityState.AwaitingEmptyTakeoverRequest;

                    break;

                case SensitivityState.AwaitingEmptyTakeoverRequest:

                    // A lost reading stops the countdown and holds the test until the reading is
                    // valid again; AwaitingWeightTakeoverRequestNoValidWeight then restores this
                    // state.
                    if (ErrorState == Test.ErrorState.NoValidWeight)
                    {
                        _stabilizationTimer.Stop();

                        _currentStateDuringOverload = State;
                        State = SensitivityState.AwaitingWeightTakeoverRequestNoValidWeight;
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        State = SensitivityState.AwaitingEmptyStability;
                    }

                    break;

                case SensitivityState.AwaitingEmptyStability:

                    // The sample read at the start of this call is stored as the empty-pan
                    // weighing, together with the temperature read in the same call.
                    _stabilizationTimer.End();

                    ((McSensitivityTestMeasurement)_testResult.PendingMeasurement).SetEmptyPanWeighing(currentWeightSample, currentCellTemperature);

                    // A 500 ms beep marks each stored weighing, and each of the three weighings
                    // uses its own frequency.
                    Console.Beep(2637, 500);

                    State = SensitivityState.AwaitingLoad;

                    break;

                case SensitivityState.AwaitingLoad:

                    // AutoStart decides whether reaching the load window starts the countdown at
                    // once or waits for a TakeWeight request first.
                    if (isInLoadRange)
                    {
                        if (McSensitivityTestSettings.AutoStartSelection == AutoStart.Active)
                        {
                            _stabilizationTimer.Initialize(McSensitivityTestSettings.StabilizationTime, 1000);

                            State = SensitivityState.AwaitingWeightTakeoverRequestTimed;
                        }
                        else
                        {
                            State = SensitivityState.AwaitingWeightTakeoverRequest;
                        }
                    }

                    break;

                case SensitivityState.AwaitingWeightTakeoverRequestTimed:

                    if (ErrorState == Test.ErrorState.NoValidWeight)
                    {
                        _stabilizationTimer.Stop();

                        _currentStateDuringOverload = State;
                        State = SensitivityState.AwaitingWeightTakeoverRequestNoValidWeight;
                    }
                    else
                    {
                        // Leaving the load window stops the countdown and sends the test back to
                        // AwaitingLoad.
                        if (!isInLoadRange)
                        {
                            _stabilizationTimer.Stop();
                            State = SensitivityState.AwaitingLoad;
                        }

                        if (asyncRequest == AsyncRequest.TakeWeight)
                        {
                            State = SensitivityState.AwaitingLoadStability;
                        }
                    }

                    break;

                case SensitivityState.AwaitingWeightTakeoverRequest:

                    // In manual mode, a TakeWeight request only starts the countdown; the weight
                    // is taken when the timer's finish sends a second request in the timed state.
                    if (ErrorState == Test.ErrorState.NoValidWeight)
                    {
                        _stabilizationTimer.Stop();

                        _currentStateDuringOverload = State;
                        State = SensitivityState.AwaitingWeightTakeoverRequestNoValidWeight;
                    }
                    else if (!isInLoadRange)
                    {
                        State = SensitivityState.AwaitingLoad;
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        _stabilizationTimer.Initialize(McSensitivityTestSettings.StabilizationTime, 1000);

                        State = SensitivityState.AwaitingWeightTakeoverRequestTimed;
                    }

                    break;

                case SensitivityState.AwaitingLoadStability:

                    // Stores the loaded reading as the test-weight weighing, then waits for the
                    // weight to be removed.
                    _stabilizationTimer.End();

                    ((McSensitivityTestMeasurement)_testResult.PendingMeasurement).SetTestWeightWeighing(currentWeightSample, currentCellTemperature);

                    Console.Beep(1976, 500);

                    State = SensitivityState.AwaitingUnload;

                    break;

                case SensitivityState.AwaitingUnload:

                    // Unload is detected when the reading falls to 90% of the test weight or
                    // below; as with loading, AutoStart picks a timed or a manual takeover.
                    if (isInUnloadRange)
                    {
                        if (McSensitivityTestSettings.AutoStartSelection == AutoStart.Active)
                        {
                            _stabilizationTimer.Initialize(McSensitivityTestSettings.StabilizationTime, 1000);

                            State = SensitivityState.AwaitingWithoutWeightTakeoverRequestTimed;
                        }
                        else
                        {
                            State = SensitivityState.AwaitingWithoutWeightTakeoverRequest;
                        }
                    }

                    break;

                case SensitivityState.AwaitingWithoutWeightTakeoverRequestTimed:

                    // Only a lost reading interrupts the unload countdown; otherwise the state
                    // waits for TakeWeight.
                    if (ErrorState == Test.ErrorState.NoValidWeight)
                    {
                        _stabilizationTimer.Stop();

                        _currentStateDuringOverload = State;
                        State = SensitivityState.AwaitingWeightTakeoverRequestNoValidWeight;
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        State = SensitivityState.AwaitingWithoutWeightStability;
                    }

                    break;

                case SensitivityState.AwaitingWithoutWeightTakeoverRequest:

                    if (ErrorState == Test.ErrorState.NoValidWeight)
                    {
                        _stabilizationTimer.Stop();

                        _currentStateDuringOverload = State;
                        State = SensitivityState.AwaitingWeightTakeoverRequestNoValidWeight;
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        _stabilizationTimer.Initialize(McSensitivityTestSettings.StabilizationTime, 1000);

                        State = SensitivityState.AwaitingWithoutWeightTakeoverRequestTimed;
                    }

                    break;

                case SensitivityState.AwaitingWithoutWeightStability:

                    _stabilizationTimer.End();

                    ((McSensitivityTestMeasurement)_testResult.PendingMeasurement).SetWithoutTestWeightWeighing(currentWeightSample, currentCellTemperature);

                    Console.Beep(2489, 500);

                    State = SensitivityState.ReadyToFinish;
                    
                    // The verdict comes from the result object once all three weighings are
                    // stored: Passed maps to Success and anything else to Failure.
                    Result = _testResult.TestResult == Calralio.Balance.BaseClasses.TestResult.Passed ? ExecutorResult.Success : ExecutorResult.Failure;

                    break;

                case SensitivityState.AwaitingWeightTakeoverRequestNoValidWeight:

                    if (ErrorState == Test.ErrorState.NoError)
                    {
                        // The countdown restarts from the configured stabilization time only if it
                        // had already counted; either way the test goes back to the state saved
                        // when the reading was lost.
                        if (_stabilizationTimer.Counter > 0)
                        {
                            _stabilizationTimer.Initialize(McSensitivityTestSettings.StabilizationTime, 1000);
                        }

                        State = _currentStateDuringOverload;
                    }

                    break;

                case SensitivityState.ReadyToFinish:

                    if (asyncRequest == AsyncRequest.Finish)
                    {
                        // The record is written before State becomes Finished, so an exception
                        // while writing leaves the test in ReadyToFinish.
                        await CreateRecord(cancellationToken);

                        State = SensitivityState.Finished;
                    }

                    break;
            }
        }

        /// <summary>
        /// Accepted only in the five takeover states, otherwise throws InvalidOperationException;
        /// it only posts the request, which the next RunStateMachine call takes.
        /// </summary>
        public override void TakeWeight()
        {
            if (State != SensitivityState.AwaitingEmptyTakeoverRequest
                && State != SensitivityState.AwaitingWeightTakeoverRequest
                && State != SensitivityState.AwaitingWeightTakeoverRequestTimed
                && State != SensitivityState.AwaitingWithoutWeightTakeoverRequest
                && State != SensitivityState.AwaitingWithoutWeightTakeoverRequestTimed)
            {
                throw new InvalidOperationException();
            }

            AsyncRequest = AsyncRequest.TakeWeight;
        }

        protected override async Task CreateRecord(CancellationToken cancellationToken)
        {
            // The record is keyed by the concrete type name, so each subclass writes records under
            // its own name.
            RecordService.StartRecord(GetType().FullName);
            RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

            // The statuses captured at the start are followed by statuses read from the balance
            // now, so the record holds both.
            RecordService.AppendPart(BalanceStartStatus);
            RecordService.AppendPart(AdjustmentStartStatus);
            RecordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken));
            RecordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken));

            // Builds the readable result: the settings, a three-row measurement table and the
            // overall verdict.
            FormattedResult formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title { Key = $"Balance:{nameof(Properties.Text.TestSettingsTitle)}" });
            formattedResult.AppendParameter(new Parameter { Key = "Balance:TestWeightNominalCmv", Value = FormatWeight(_settings.ReferenceWeight) });
            formattedResult.AppendParameter(new TranslatableParameter { Key = $"Balance:{nameof(Properties.Text.WeightClass)}", Value = EnumToTranslatableKey.GetKey(_settings.WeightClass) });
            formattedResult.AppendParameter(new Parameter { Key = $"Balance:{nameof(Properties.Text.Tolerance)}", Value = FormatWeight(_settings.Tolerance) });
            formattedResult.AppendParameter(new Parameter { Key = $"Balance:{nameof(Properties.Text.StabilizationTime)}", Value = $"{_settings.StabilizationTime} {Properties.Text.SecondUnit}" });
            formattedResult.AppendParameter(new TranslatableParameter { Key = $"Balance:{nameof(Properties.Text.StartTimerOnWeightDetection)}", Value = EnumToTranslatableKey.GetKey(_settings.AutoStartSelection) });

            formattedResult.AppendTitle(new Title { Key = $"Balance:{nameof(Properties.Text.MeasurementResults)}" });
            formattedResult.AppendTableHeader(
                new TableHeader
                {
                    Keys = new[]
                    {
                        $"Balance:{nameof(Properties.Text.Measurement)}",
                        $"Balance:{nameof(Properties.Text.WithoutTestWeight)}",
                        $"Balance:{nameof(Properties.Text.WithTestWeight)}",
                        $"Balance:{nameof(Properties.Text.Difference)}",
                        $"Balance:{nameof(Properties.Text.Timestamp)}",
                        $"Balance:{nameof(Properties.Text.CellTemperature)}",
                    }
                });
            // Each row fills only its own columns: row 1 puts the empty pan under the
            // without-weight column, row 2 the loaded weight, row 3 the unloaded weighing and the
            // difference. Temperatures use #.00, so 21.456 prints as 21.46°C, and a null
            // temperature prints NA.
            formattedResult.AppendTableRow(new TableRow
            {
                Values = new[] {
                    "1", FormatWeight(EmptyPanWeighing), string.Empty, string.Empty, Timestamp?.ToString(), TemperatureEmptyPan == null ? Properties.Text.NA : string.Format("{0:#.00}°C", TemperatureEmptyPan)
                }
            });
            formattedResult.AppendTableRow(new TableRow
            {
                Values = new[] {
                    "2", string.Empty, FormatWeight(TestWeightWeighing), string.Empty, TimestampWithTestWgt?.ToString(), TemperatureWithTestWgt == null ? Properties.Text.NA : string.Format("{0:#.00}°C", TemperatureWithTestWgt)
                }
            });
            formattedResult.AppendTableRow(new TableRow
            {
                Values = new[] {
                    "3", FormatWeight(WithoutTestWeightWeighing), string.Empty, FormatWeight(Difference), TimestampWoTestWgt?.ToString(), TemperatureWoTestWgt == null ? Properties.Text.NA : string.Format("{0:#.00}°C", TemperatureWoTestWgt)
                }
            });

            formattedResult.AppendTitle(new Title { Key = $"Balance:{nameof(Properties.Text.OverallResultsTitle)}" });
            formattedResult.AppendParameter(new Parameter { Key = $"Balance:{nameof(Properties.Text.SensitivityOffset)}", Value = FormatWeight(_testResult.Deviation) });
            formattedResult.AppendParameter(new Parameter { Key = $"Balance:{nameof(Properties.Text.Tolerance)}", Value = FormatWeight(_settings.Tolerance) });
            // A Timeout result replaces the measured verdict in the record; otherwise the result
            // object's TestResult is used.
            formattedResult.AppendParameter(new TranslatableParameter { Key = $"Balance:{nameof(Properties.Text.TestResult)}", Value = EnumToTranslatableKey.GetKey(Result == ExecutorResult.Timeout ? Calralio.Balance.BaseClasses.TestResult.Timeout : ((McSensitivityTestResult)SensitivityTestResult).TestResult) });

            RecordService.AppendPart(formattedResult);
            RecordService.FinishRecord();

            // The customer report entry is added only after the record is finished, and only when
            // a handler was given.
            if (_needsCustomerReportEntry)
            {
                try
                {
                    CreateCustomerReportEntry();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes a section with three tables: the settings, the three weighings split over two
        /// columns, and the overall result. A missing weighing becomes an empty cell.
        /// </summary>
        private void CreateCustomerReportEntry()
        {
            Section customerReportSection = CreateReportSection();

            ICustomerReportItem testSettingsTable = TableBuilder.createTable(ReportItemId.TestSettings.ToString(), Properties.Text.TestSettingsTitle, Properties.Text.Values);
            TableBuilder.addDataRowToTable((Table)testSettingsTable, "", Properties.Text.Testload, FormatWeight(_settings.ReferenceWeight));
            TableBuilder.addDataRowToTable((Table)testSettingsTable, "", Properties.Text.StabilizationTime, $"{_settings.StabilizationTime} {Properties.Text.SecondUnit}");
            customerReportSection.addChild(ref testSettingsTable);


            ICustomerReportItem measurementResultsTable = TableBuilder.createTable(ReportItemId.MeasurementResults.ToString(), Properties.Text.Measurements, Properties.Text.WithoutReferenceWeightCertificate, Properties.Text.WithReferenceWeightCertificate);
            TableBuilder.addDataRowToTable((Table)measurementResultsTable, "", "1A", EmptyPanWeighing != null ? FormatWeight(EmptyPanWeighing) : string.Empty, string.Empty);
            TableBuilder.addDataRowToTable((Table)measurementResultsTable, "", $"{1}B", string.Empty, (TestWeightWeighing != null ? FormatWeight(TestWeightWeighing) : string.Empty));
            TableBuilder.addDataRowToTable((Table)measurementResultsTable, "", "1A", (WithoutTestWeightWeighing != null ? FormatWeight(WithoutTestWeightWeighing) : string.Empty), string.Empty);
            customerReportSection.addChild(ref measurementResultsTable);

            ICustomerReportItem overallResultsTable = TableBuilder.createTable(ReportItemId.OverallResults.ToString(), Properties.Text.OverallResultsTitle, Properties.Text.Values);
            TableBuilder.addDataRowToTable((Table)overallResultsTable, "", Properties.Text.SensitivityOffset, FormatWeight(_testResult.Deviation));
            TableBuilder.addDataRowToTable((Table)overallResultsTable, "", Properties.Text.ManufacturerSpecification, FormatWeight(_settings.Tolerance));
            // SpecificationMet uses the measured verdict directly, without the Timeout replacement
            // the record applies.
            TableBuilder.addDataRowToTable((Table)overallResultsTable, "", Properties.Text.SpecificationMet, (_testResult.TestResult == Calralio.Balance.BaseClasses.TestResult.Passed ? Properties.Text.Yes : Properties.Text.No));
            customerReportSection.addChild(ref overallResultsTable);

            _customerReportFileHandler.AddDataToFile(customerReportSection);
        }

        /// <summary>
        /// On cancel, a section with no tables is written when a handler exists, carrying only the
        /// current Result; Task.FromResult(0) returns a task that is already complete.
        /// </summary>
        protected override Task OnCancelAsync()
        {
            if (_needsCustomerReportEntry)
            {
                Section customerReportSection = CreateReportSection();
                _customerReportFileHandler.AddDataToFile(customerReportSection);
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// Result is read when the section is built, so the section shows the outcome at that
        /// moment.
        /// </summary>
        private Section CreateReportSection()
        {
            return new Section(MassComparatorTest.McSensitivity.ToString(),
                                  Properties.Text.Sensitivity,
                                  Result.ToString());
        }

        #endregion
    }
}
