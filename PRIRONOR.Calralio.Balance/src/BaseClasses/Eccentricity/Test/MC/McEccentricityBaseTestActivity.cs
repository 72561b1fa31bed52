/*
 * Runs an eccentricity test on a mass comparator as a polled state machine. RunAsync calls
 * RunStateMachine every 200 ms, and each pass reads the balance, checks the reading against the
 * test weight and advances State. User actions such as TakeWeight only set AsyncRequest, which the
 * next pass reads once and clears. The test weight is placed alternately on the center and on four
 * off-center positions, and the finished measurement count selects each step. A stabilization
 * timer, whose expiry calls TakeWeight, controls when a reading is accepted, and CreateRecord
 * writes the record and, when a handler exists, a customer report section.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Converter;
using ReportHelper = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC
{
    /// <summary>
    /// Keeps the test's progress in the inherited State, AsyncRequest, Result and ErrorState;
    /// derived classes can override _testResult_PropertyChanged and GetStatusAtStart.
    /// </summary>
    public abstract class McEccentricityBaseTestActivity : EccentricityBaseActivity
    {
        /// <summary>
        /// Fraction of the test weight used as the window width for both the load check and the
        /// zero check; with a 200 g test weight the width is 20 g.
        /// </summary>
        private const decimal Deflection = 0.1M;
        private readonly McEccentricityTestSettings _settings;
        private readonly StabilizationTimer _stabilizationTimer = new StabilizationTimer();
        private readonly ICore _core;
        private readonly IBalanceInfo _balanceInfo;
        /// <summary>
        /// Decides whether the load cell temperature is read during weighing; set on each
        /// activation from balance info or, failing that, by asking the balance.
        /// </summary>
        private bool _isApprovedModel;
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        /// <summary>
        /// Fixed at construction: true only when a customer report handler was passed, and it gates
        /// both places that write report sections.
        /// </summary>
        private readonly bool _needsCustomerReportEntry;
        /// <summary>
        /// Timed takeover state saved when the reading became invalid, so the test can resume there
        /// once a valid reading returns.
        /// </summary>
        private EccentricityState _currentStateDuringOverload;

        public McEccentricityBaseTestActivity(IRecordService recordService, IBalance balance, IBalanceInfo balanceInfo, ICore core, IBalanceModeManager balanceModeManager, IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider, ICustomerReportFileHandler customerReportFileHandler = null,
            McEccentricityTestSettings settings = null)
            : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider)
        {
            // A family may bring settings of its own kind (e.g. limits bound to its capacity).
            _settings = settings ?? new McEccentricityTestSettings();
            // Both dependencies are required, while the customer report handler and the settings
            // may be null.
            if (balanceInfo == null) throw new ArgumentNullException("balanceInfo");
                if (core == null) throw new ArgumentNullException("core");
            _balanceInfo = balanceInfo;
            _core = core;
            _needsCustomerReportEntry = customerReportFileHandler != null;
            _customerReportFileHandler = customerReportFileHandler;
            // The handler is told its report type at once, before any section is written to it.
            if (_customerReportFileHandler != null)
                _customerReportFileHandler.SetActTypeOfCustomerReport(TypeOfReport.MassComparatorCertificate);
        }

        public override string Name { get { return Properties.Text.ExternalEccentricityTestTitle; } }

        /// <summary>
        /// Created lazily when BaseResult is null; the cast in McEccTestResult depends on
        /// BaseResult holding a McEccentricityTestResult.
        /// </summary>
        public override IEccentricityBaseResult EccentricityResult { get { return BaseResult ?? (BaseResult = new McEccentricityTestResult()); } }

        public override IEccentricityBaseSettings Settings { get { return _settings; } }

        public McEccentricityTestResult McEccTestResult { get { return (McEccentricityTestResult)EccentricityResult; } }

        /// <summary>
        /// Settings returns _settings, so this cast is to the type the field already has.
        /// </summary>
        internal McEccentricityTestSettings McEccTestSettings { get { return (McEccentricityTestSettings)Settings; } }

        /// <summary>
        /// Exposes the stabilization timer's counter; each change of it is re-raised as a State
        /// change by _stabilizationTimer_PropertyChanged.
        /// </summary>
        public int StabilizationTimeCounter { get { return _stabilizationTimer.Counter; } }

        /// <summary>
        /// Requires a connected core, then loads the specification, so settings and result are
        /// reset with the tolerance and test count read after the specification is in place.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            // Drops any request left from an earlier run so the first state machine pass starts
            // without one.
            AsyncRequest = AsyncRequest.None;

            PendingIssueProvider.ClearIssues();

            try
            {
                _settings.Specification = await TestSpecificationProvider.GetMcEccentricitySpecification(cancellationToken);
                McEccTestSettings.ResetToDefaults();
            }
            catch (UnsupportedUnitException exception)
            {
                // A unit from the specification that cannot be handled is rethrown as
                // InvalidOperationException, keeping the original as inner exception.
                throw new InvalidOperationException(Properties.Text.UnitDefinedInDsmNotSupported, exception);
            }

            _settings.ResetToDefaults();
            McEccTestResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Determines approval status, then attaches the event handlers and waits for settings
        /// confirmation; if the balance cannot be queried the activity goes straight to Finished.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            _isApprovedModel = _balanceInfo.IsApprovedModel;

            if (!_isApprovedModel)
            {
                try
                {
                    // Queried only when balance info does not already report an approved model.
                    _isApprovedModel = await Balance.IsApprovedModel(cancellationToken);
                }
                catch (ConnectorException ex)
                {
                    // A connector failure is not thrown: the activity is marked busy and finished,
                    // which skips the setup below and leads to RaiseCompleted after base
                    // activation.
                    ErrorState = ErrorState.InstrumentBusy;
                    State = EccentricityState.Finished;
                }
                catch (Exception e)
                {
                    // Any other failure is thrown with the instrument busy text and the original
                    // as inner exception.
                    throw new Exception(Properties.Text.InstrumentBusyInstruction, e);
                }
            }
            if (State != EccentricityState.Finished)
            {
                // Handlers are attached here, on each activation that does not end in Finished.
                McEccTestResult.PropertyChanged += _testResult_PropertyChanged;
                _stabilizationTimer.PropertyChanged += _stabilizationTimer_PropertyChanged;
                PendingIssueProvider.ClearIssues();
                Result = ExecutorResult.InProcess;
                ErrorState = ErrorState.NoError;
                State = EccentricityState.AwaitingSettingsConfirmation;
            }
            await base.OnActivatedAsync(cancellationToken);
            // Completes only the busy case from above, where Result is still InProcess.
            if (State == EccentricityState.Finished)
            {
                if (Result == ExecutorResult.InProcess && ErrorState == ErrorState.InstrumentBusy)
                    RaiseCompleted();
            }
        }

        /// <summary>
        /// Leaving the activity returns it to the settings prompt; settings and results are not
        /// touched here.
        /// </summary>
        protected override void OnDeactivate()
        {
            State = EccentricityState.AwaitingSettingsConfirmation;
        }

        /// <summary>
        /// Forwards changes of the measurement list as a Result change so bindings to Result
        /// refresh.
        /// </summary>
        protected virtual void _testResult_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "TestMeasurements":
                    RaisePropertyChanged("Result");
                    break;
            }
        }

        /// <summary>
        /// Counter ticks are re-raised as State changes. When the timer reports IsFinished,
        /// TakeWeight queues the takeover, and it throws InvalidOperationException if State has
        /// meanwhile left the takeover states.
        /// </summary>
        void _stabilizationTimer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Counter":
                    RaisePropertyChanged("State");
                    break;
                case "IsFinished":
                    TakeWeight();
                    break;
            }
        }

        /// <summary>
        /// True when settings were edited or when the first measurement already holds a test weight
        /// weighing.
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                return _settings.HasModifications || (BaseResult.TestMeasurements.Any() && BaseResult.TestMeasurements.First().TestWeightWeighing != null);
            }
        }

        /// <summary>
        /// Drives the test loop, which exits on Finished or on a Reset or Repeat request; after
        /// Reset or Repeat the result is cleared and the settings prompt is shown again so the test
        /// can run anew.
        /// </summary>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = EccentricityState.SettingsConfirmed;
            try
            {
                // One pass per 200 ms; the delay also observes the token, so cancellation ends the
                // loop with OperationCanceledException.
                while (State != EccentricityState.Finished && AsyncRequest != AsyncRequest.Reset && AsyncRequest != AsyncRequest.Repeat)
                {
                    await RunStateMachine(cancellationToken);
                    await Task.Delay(200, cancellationToken);
                }

                if (State == EccentricityState.Finished)
                {
                    // Completion is raised only when the loop ended in Finished.
                    RaiseCompleted();
                    return;
                }

                if (AsyncRequest == AsyncRequest.Reset)
                {
                    // Reset restores default settings before the measurements are discarded below.
                    ResetSettingsToDefault();
                }
                else if (AsyncRequest == AsyncRequest.Repeat)
                {
                    // Repeat records the current run before its measurements are cleared below.
                    await CreateRecord(cancellationToken);
                }

                // Clears result and error state but keeps the settings, so a Repeat runs again
                // with the same values.
                ResetInternal2();
                State = EccentricityState.AwaitingSettingsConfirmation;
            }
            catch (Exception exception)
            {
                // ResetInternal sets ErrorState to NoError, so the earlier value is saved and put
                // back afterwards.
                var errorStateBeforeReset = ErrorState;
                ResetInternal();
                Result = ExecutorResult.Aborted;
                ErrorState = errorStateBeforeReset;
                State = EccentricityState.AwaitingSettingsConfirmation;
                // Cancellation and connector errors keep the saved ErrorState; any other exception
                // is shown as InstrumentBusy before being rethrown.
                if (!(exception is OperationCanceledException))
                {
                    if (!(exception is ConnectorException))
                    {
                        ErrorState = ErrorState.InstrumentBusy;
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// Numbers the new measurement one past the finished count, so the first is 1 and the
        /// off-center ones get 2, 4, 6 and 8, which GetPanLocation maps to positions.
        /// </summary>
        private void PrepareNewMeasurement()
        {
            McEccTestResult.SetNewMeasurement(BaseResult.NumberOfTestMeasurementsFinished + 1);
        }

        /// <summary>
        /// Maps the finished count to the next load position: counts 0, 2, 4, 6 and 8 are center,
        /// and 1, 3, 5 and 7 are left front, left rear, right rear and right front; any other count
        /// gives center. For example, 3 finished gives AwaitingLoadLeftRear.
        /// </summary>
        private EccentricityState GetNextLoadState()
        {
            switch (BaseResult.NumberOfTestMeasurementsFinished)
            {
                case 0:
                    return EccentricityState.AwaitingLoadCenter;
                case 1:
                    return EccentricityState.AwaitingLoadLeftFront;
                case 2:
                    return EccentricityState.AwaitingLoadCenter;
                case 3:
                    return EccentricityState.AwaitingLoadLeftRear;
                case 4:
                    return EccentricityState.AwaitingLoadCenter;
                case 5:
                    return EccentricityState.AwaitingLoadRightRear;
                case 6:
                    return EccentricityState.AwaitingLoadCenter;
                case 7:
                    return EccentricityState.AwaitingLoadRightFront;
                case 8:
                    return EccentricityState.AwaitingLoadCenter;
                default:
                    return EccentricityState.AwaitingLoadCenter;
            }
        }

        /// <summary>
        /// Chooses the unload prompt for the measurement just taken. Odd counts follow a center
        /// reading and name the off-center position coming next, so 1 gives AwaitingUnloadCenterLf.
        /// Even counts follow an off-center reading, and 9 or any count not listed, including 0,
        /// gives AwaitingUnloadCenter.
        /// </summary>
        private EccentricityState GetNextUnloadState()
        {
            switch (BaseResult.NumberOfTestMeasurementsFinished)
            {
                case 1:
                    return EccentricityState.AwaitingUnloadCenterLf;
                case 2:
                    return EccentricityState.AwaitingUnloadLeftFront;
                case 3:
                    return EccentricityState.AwaitingUnloadCenterLr;
                case 4:
                    return EccentricityState.AwaitingUnloadLeftRear;
                case 5:
                    return EccentricityState.AwaitingUnloadCenterRr;
                case 6:
                    return EccentricityState.AwaitingUnloadRightRear;
                case 7:
                    return EccentricityState.AwaitingUnloadCenterRf;
                case 8:
                    return EccentricityState.AwaitingUnloadRightFront;
                case 9:
                    return EccentricityState.AwaitingUnloadCenter;
                default:
                    return EccentricityState.AwaitingUnloadCenter;
            }
        }

        /// <summary>
        /// Same position sequence as GetNextLoadState, giving the timed takeover state used while
        /// the stabilization timer runs.
        /// </summary>
        private EccentricityState GetNextAwaitWeightTakeOverTimedState()
        {
            switch (BaseResult.NumberOfTestMeasurementsFinished)
            {
                case 0:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenterTimed;
                case 1:
                    return EccentricityState.AwaitingWeightTakeoverRequestLeftFrontTimed;
                case 2:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenterTimed;
                case 3:
                    return EccentricityState.AwaitingWeightTakeoverRequestLeftRearTimed;
                case 4:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenterTimed;
                case 5:
                    return EccentricityState.AwaitingWeightTakeoverRequestRightRearTimed;
                case 6:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenterTimed;
                case 7:
                    return EccentricityState.AwaitingWeightTakeoverRequestRightFrontTimed;
                case 8:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenterTimed;
                default:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenterTimed;
            }
        }

        /// <summary>
        /// Same sequence for the untimed takeover states, where the timer starts only on a
        /// TakeWeight request.
        /// </summary>
        private EccentricityState GetNextAwaitWeightTakeOverState()
        {
            switch (BaseResult.NumberOfTestMeasurementsFinished)
            {
                case 0:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenter;
                case 1:
                    return EccentricityState.AwaitingWeightTakeoverRequestLeftFront;
                case 2:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenter;
                case 3:
                    return EccentricityState.AwaitingWeightTakeoverRequestLeftRear;
                case 4:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenter;
                case 5:
                    return EccentricityState.AwaitingWeightTakeoverRequestRightRear;
                case 6:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenter;
                case 7:
                    return EccentricityState.AwaitingWeightTakeoverRequestRightFront;
                case 8:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenter;
                default:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenter;
            }
        }

 
        /// <summary>
        /// Same sequence for the stability wait in which the reading is accepted; counts 8, 9 and
        /// any other give center.
        /// </summary>
        private EccentricityState GetNextAwaitingLoadStability()
        {
            switch (BaseResult.NumberOfTestMeasurementsFinished)
            {
                case 0:
                    return EccentricityState.AwaitingLoadStabilityCenter;
                case 1:
                    return EccentricityState.AwaitingLoadStabilityLeftFront;
                case 2:
                    return EccentricityState.AwaitingLoadStabilityCenter;
                case 3:
                    return EccentricityState.AwaitingLoadStabilityLeftRear;
                case 4:
                    return EccentricityState.AwaitingLoadStabilityCenter;
                case 5:
                    return EccentricityState.AwaitingLoadStabilityRightRear;
                case 6:
                    return EccentricityState.AwaitingLoadStabilityCenter;
                case 7:
                    return EccentricityState.AwaitingLoadStabilityRightFront;
                case 8:
                    return EccentricityState.AwaitingLoadStabilityCenter;
                case 9:
                    return EccentricityState.AwaitingLoadStabilityCenter;
                default:
                    return EccentricityState.AwaitingLoadStabilityCenter;
            }
        }

        /// <summary>
        /// Runs one pass: it consumes the pending request, reads and checks the current weight,
        /// then acts on State. Because AsyncRequest is cleared at the start, a request the current
        /// state does not handle is dropped rather than kept.
        /// </summary>
        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            var currentAsyncRequest = AsyncRequest;
            AsyncRequest = AsyncRequest.None;

            // Undo removes the last sample and returns to the unload prompt for the new count, or
            // to the empty pan prompt when no finished measurement remains.
            if (currentAsyncRequest == AsyncRequest.Undo && BaseResult.TestMeasurements.Any())
            {
                BaseResult.UndoAddWeightSample();
                State = BaseResult.NumberOfTestMeasurementsFinished == 0
                    ? EccentricityState.AwaitingPanEmptyConfirmation
                    : GetNextUnloadState();
            }

            IWeightSample currentWeightSample = null;
            var isInLoadRange = false;
            var isInZeroRange = false;

            decimal? currentCellTemperature = null;

            // No reading is taken before settings are confirmed or once the test is ready to
            // finish, so these passes do not touch the balance.
            if (State != EccentricityState.ReadyToFinish && State != EccentricityState.SettingsConfirmed)
            {
                currentWeightSample = await WeightProvider.GetCurrentWeight(cancellationToken);

                // Temperature is read only for models that are not approved; a
                // NullReferenceException leaves it null.
                if (!_isApprovedModel)
                {
                    try
                    {
                        currentCellTemperature = await Balance.GetLoadCellTemperature(cancellationToken);
                    }
                    catch (System.NullReferenceException)
                    {
                    }
                }
                
                // A sample without a display unit is accepted; any other unit that differs from
                // the settings unit sets WrongBalanceUnit and leaves both range flags false.
                if (currentWeightSample.DisplayUnit != Unit.None &&
                currentWeightSample.DisplayUnit != _settings.MeasurementUnit)
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                }
                else
                {
                    // A missing reading or a load range other than Normal counts as no valid
                    // weight, except while the balance mode is being switched.
                    if ((currentWeightSample.Reading == null || currentWeightSample.LoadRange != LoadRange.Normal) && State != EccentricityState.SwitchingMode)
                    {
                        ErrorState = ErrorState.NoValidWeight;
                    }
                    else
                    {
                        ErrorState = ErrorState.NoError;

                        if (currentWeightSample.Reading != null)
                        {
                            // Both windows use 10% of the test weight as the width: with 200 g,
                            // the load check is centered on 200 g and the zero check on 0 g, each
                            // with a 20 g width.
                            isInLoadRange = currentWeightSample.Reading.IsInRange(_settings.TestWeight, new Weight(_settings.TestWeight.Gram * Deflection));
                            isInZeroRange = currentWeightSample.Reading.IsInRange(Weight.Zero, new Weight(Settings.TestWeight.Gram * Deflection));
                        }
                    }
                }
            }

            switch (State)
            {
                case EccentricityState.SettingsConfirmed:
                    // On confirmation the result is reset, the balance is put into user mode, the
                    // start status is captured and the first measurement is prepared before the
                    // empty pan prompt.
                    if (currentAsyncRequest == AsyncRequest.ConfirmSettings)
                    {
                        BaseResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);
                        try
                        {
                            // The callback reports mode switch progress through State, and the
                            // reading step accepts any reading while State is SwitchingMode.
                            await BalanceModeManager.EnsureModeAsync(BalanceMode.User, (state =>
                            {
                                State = state == BalanceModeManagerState.Completed
                                    ? EccentricityState.SwitchingModeCompleted
                                    : EccentricityState.SwitchingMode;
                            }), cancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                            // A cancelled mode switch ends the pass without the steps below, and
                            // State keeps whatever the callback last set.
                            break;
                        }
                        await GetStatusAtStart(cancellationToken);
                        // A measurement is prepared only when none is pending; after the reset
                        // above its number is 1.
                        if (McEccTestResult.PendingMeasurement == null)
                        {
                            PrepareNewMeasurement();
                        }

                        State = EccentricityState.AwaitingPanEmptyConfirmation;
                    }
                    break;
                case EccentricityState.AwaitingPanEmptyConfirmation:
                    if (currentAsyncRequest == AsyncRequest.ConfirmEmptyPan)
                    {
                        try
                        {
                            // SubTaskCancellationToken gets its own source, linked to the run
                            // token by Register, so either one can cancel the zeroing; both are
                            // disposed when it ends.
                            using (SubTaskCancellationToken = new CancellationTokenSource())
                            {
                                State = EccentricityState.Zeroing;
                                using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                                {
                                    await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                                }
                                State = EccentricityState.AwaitingEmptyStability;
                            }
                        }
                        catch (ConnectorException exception)
                        {
                            // A connector failure marks the zeroing as failed and rethrows, so the
                            // handler in RunAsync aborts the run.
                            McEccTestResult.EccTestResult = EccTestResult.ZeroFailed;
                            Result = ExecutorResult.TimeOut;
                            State = EccentricityState.ReadyToFinish;
                            throw;
                        }
                        catch (TimeoutException)
                        {
                            // Timeout and cancellation of the zeroing do not throw: the test moves
                            // to ReadyToFinish, where a Finish request still writes the record
                            // with Result TimeOut or Aborted.
                            McEccTestResult.EccTestResult = EccTestResult.ZeroFailed;
                            Result = ExecutorResult.TimeOut;
                            State = EccentricityState.ReadyToFinish;
                        }
                        catch (OperationCanceledException)
                        {
                            McEccTestResult.EccTestResult = EccTestResult.ZeroFailed;
                            Result = ExecutorResult.Aborted;
                            State = EccentricityState.ReadyToFinish;
                        }
                    }
                    break;
                case EccentricityState.AwaitingEmptyStability:
                    // Loading only starts once the pan reads near zero and the reading is stable.
                    if (isInZeroRange && currentWeightSample.IsStable)
                    {
                        State = GetNextLoadState();
                    }
                    break;
                case EccentricityState.AwaitingLoadLeftFront:
                case EccentricityState.AwaitingLoadLeftRear:
                case EccentricityState.AwaitingLoadRightRear:
                case EccentricityState.AwaitingLoadRightFront:
                case EccentricityState.AwaitingLoadCenter: // same after unload
                    // When the load is in range and AutoStart is active, the timer starts right
                    // away; otherwise the user must request the takeover first.
                    if (isInLoadRange)
                    {
                        if (McEccTestSettings.AutoStartSelection == AutoStart.Active)
                        {
                            _stabilizationTimer.Initialize(McEccTestSettings.StabilizationTime, 1000);
                            State = GetNextAwaitWeightTakeOverTimedState();
                        }
                        else
                        {
                            State = GetNextAwaitWeightTakeOverState();
                        }
                    }
                    break;
                case EccentricityState.AwaitingWeightTakeoverRequestCenterTimed:
                case EccentricityState.AwaitingWeightTakeoverRequestLeftFrontTimed:
                case EccentricityState.AwaitingWeightTakeoverRequestLeftRearTimed:
                case EccentricityState.AwaitingWeightTakeoverRequestRightRearTimed:
                case EccentricityState.AwaitingWeightTakeoverRequestRightFrontTimed:
                    // An invalid reading stops the timer and remembers the timed state so the test
                    // can resume there.
                    if (ErrorState == ErrorState.NoValidWeight)
                    {
                        _stabilizationTimer.Stop();
                        _currentStateDuringOverload = State;
                        State = EccentricityState.AwaitingWeightTakeoverRequestNoValidWeight;
                    }
                    else
                    {
                        // Removing the weight stops the timer and returns to the load prompt; a
                        // TakeWeight request in the same pass still overrides this, because its
                        // assignment comes later.
                        if (!isInLoadRange)
                        {
                            _stabilizationTimer.Stop();
                            State = GetNextLoadState();
                        }

                        if (currentAsyncRequest == AsyncRequest.TakeWeight) // only after stablization time
                        {
                            State = GetNextAwaitingLoadStability();
                        }
                    }
                    break;
                case EccentricityState.AwaitingWeightTakeoverRequestLeftFront:
                case EccentricityState.AwaitingWeightTakeoverRequestLeftRear:
                case EccentricityState.AwaitingWeightTakeoverRequestRightRear:
                case EccentricityState.AwaitingWeightTakeoverRequestRightFront:
                case EccentricityState.AwaitingWeightTakeoverRequestCenter:
                    // An out-of-range load returns to the load prompt, but a TakeWeight in the
                    // same pass wins because it is applied afterwards.
                    if (!isInLoadRange)
                    {
                        State = GetNextLoadState();
                        // system will take weight and start stabilizationtimer
                    }
                    // A takeover request starts the stabilization timer and enters the timed
                    // state; the timer's IsFinished then calls TakeWeight again, which moves on to
                    // the stability wait.
                    if (currentAsyncRequest == AsyncRequest.TakeWeight)
                    {
                        _stabilizationTimer.Initialize(McEccTestSettings.StabilizationTime, 1000); // needed if autotake is off
                        State = GetNextAwaitWeightTakeOverTimedState();
                    }
                    break;
                case EccentricityState.AwaitingLoadStabilityLeftFront:
                case EccentricityState.AwaitingLoadStabilityLeftRear:
                case EccentricityState.AwaitingLoadStabilityRightRear:
                case EccentricityState.AwaitingLoadStabilityRightFront:
                case EccentricityState.AwaitingLoadStabilityCenter:
                    // The reading is taken from this pass's sample once it is valid and stable.
                    if (ErrorState != ErrorState.NoError || currentWeightSample.Reading == null || !currentWeightSample.IsStable)
                    {
                        break;
                    }
                    // Accepting the reading stops the timer, stores the sample with its
                    // temperature and beeps with a tone chosen from the finished count.
                    _stabilizationTimer.End();
                    McEccTestResult.SetPendingMeasurement(currentWeightSample, currentCellTemperature);
                    Beep(BaseResult.NumberOfTestMeasurementsFinished);
                    // If more measurements are due, the test prompts for unloading and prepares
                    // the next numbered measurement; otherwise the result's verdict decides
                    // between Accepted and Rejected.
                    if (BaseResult.NumberOfTestMeasurementsFinished < _settings.NumberOfTestsRequested)
                    {
                        State = GetNextUnloadState();
                        PrepareNewMeasurement();
                    }
                    else
                    {
                        Result = BaseResult.TestResult == TestResult.Passed ? ExecutorResult.Accepted : ExecutorResult.Rejected;
                        State = EccentricityState.ReadyToFinish;
                    }
                    break;
                case EccentricityState.AwaitingUnloadLeftFront:
                case EccentricityState.AwaitingUnloadLeftRear:
                case EccentricityState.AwaitingUnloadRightRear:
                case EccentricityState.AwaitingUnloadRightFront:
                case EccentricityState.AwaitingUnloadCenter:
                case EccentricityState.AwaitingUnloadCenterLf:
                case EccentricityState.AwaitingUnloadCenterLr:
                case EccentricityState.AwaitingUnloadCenterRr:
                case EccentricityState.AwaitingUnloadCenterRf:
                    // The next load prompt follows once the reading leaves the load window or
                    // falls to the test weight less 10%; with 200 g that is 180 g or below. Both
                    // checks need a valid reading.
                    if (!isInLoadRange && ErrorState == ErrorState.NoError)
                    {
                        State = GetNextLoadState();
                    }
                    if (ErrorState == ErrorState.NoError && currentWeightSample != null && currentWeightSample.Reading <= Settings.TestWeight - new Weight(Settings.TestWeight.Gram * Deflection))
                    {
                        State = GetNextLoadState();
                    }
                    break;
                case EccentricityState.AwaitingWeightTakeoverRequestNoValidWeight:
                    if (ErrorState == ErrorState.NoError)
                    {
                        // The timer is reinitialized with the full StabilizationTime only when its
                        // counter is above zero, and then the saved timed state is resumed.
                        if (_stabilizationTimer.Counter > 0)
                        {
                            _stabilizationTimer.Initialize(McEccTestSettings.StabilizationTime, 1000);
                        }
                        State = _currentStateDuringOverload;
                    }
                    break;
                case EccentricityState.ReadyToFinish:
                    // Only a Finish request writes the record; Finished then ends the loop in
                    // RunAsync, which raises completion.
                    if (currentAsyncRequest == AsyncRequest.Finish)
                    {
                        await CreateRecord(cancellationToken);
                        State = EccentricityState.Finished;
                    }
                    break;
            }
        }

        /// <summary>
        /// Captures balance and adjustment status before the test; CreateRecord appends them ahead
        /// of the status read at the end.
        /// </summary>
        protected virtual async Task GetStatusAtStart(CancellationToken cancellationToken)
        {
            BalanceStartStatus = await RecordHelper.GetBalanceStatusAtStartAsync(Balance, cancellationToken);
            AdjustmentStartStatus = await RecordHelper.GetAdjustmentStatusAtStartAsync(Balance, cancellationToken);
        }

        public override void ResetSettingsToDefault()
        {
            _settings.ResetToDefaults();
        }

        /// <summary>
        /// Full reset: settings go back to defaults first, so that ResetInternal2 clears the result
        /// with the default tolerance and count.
        /// </summary>
        protected override void ResetInternal()
        {
            ResetSettingsToDefault();
            ResetInternal2();
        }

        /// <summary>
        /// Clears the result using the current settings' tolerance and test count, so settings must
        /// already be final when this is called; the settings themselves are left as they are.
        /// </summary>
        private void ResetInternal2()
        {
            PendingIssueProvider.ClearIssues();
            BaseResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);
            Result = ExecutorResult.InProcess;
            ErrorState = ErrorState.NoError;
        }


        /// <summary>
        /// Valid only while a takeover is awaited; otherwise it throws InvalidOperationException.
        /// The request is acted on by the next state machine pass.
        /// </summary>
        public override void TakeWeight()
        {
            if (State != EccentricityState.AwaitingWeightTakeoverRequestCenter &&
                State != EccentricityState.AwaitingWeightTakeoverRequestLeftFront &&
                State != EccentricityState.AwaitingWeightTakeoverRequestLeftRear &&
                State != EccentricityState.AwaitingWeightTakeoverRequestRightRear &&
                State != EccentricityState.AwaitingWeightTakeoverRequestRightFront &&
                State != EccentricityState.AwaitingEmptyTakeoverRequest &&
                State != EccentricityState.AwaitingWeightTakeoverRequestCenterTimed &&
                State != EccentricityState.AwaitingWeightTakeoverRequestLeftFrontTimed &&
                State != EccentricityState.AwaitingWeightTakeoverRequestLeftRearTimed &&
                State != EccentricityState.AwaitingWeightTakeoverRequestRightRearTimed &&
                State != EccentricityState.AwaitingWeightTakeoverRequestRightFrontTimed)
            {
                throw new InvalidOperationException();
            }
            AsyncRequest = AsyncRequest.TakeWeight;            
        }

        /// <summary>
        /// The base finish runs first, then the stabilization timer is cleaned up.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            _stabilizationTimer.Cleanup();
        }

        /// <summary>
        /// Builds the record in a fixed order: start status, end status queried from the balance
        /// now, then settings, the measurement table and the overall results. The customer report
        /// is added only after FinishRecord, and any exception it throws is swallowed so it cannot
        /// affect the finished record.
        /// </summary>
        private async Task CreateRecord(CancellationToken cancellationToken)
        {
            RecordService.StartRecord(GetType().FullName);
            RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

            // Add status before test
            RecordService.AppendPart(BalanceStartStatus);
            RecordService.AppendPart(AdjustmentStartStatus);

            // Add status after test
            RecordService.AppendPart((await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken)));
            RecordService.AppendPart((await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken)));

            var textResult = new FormattedResult();
            textResult.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
            textResult.AppendParameter(new Parameter
            {
                Key = "Balance:TestWeightTitle",
                Value = FormatWeight(_settings.TestWeight)
            });
            textResult.AppendParameter(new Parameter
            {
                Key = "Balance:Tolerance",
                Value = FormatWeight(_settings.Tolerance)
            });
            textResult.AppendParameter(new Parameter
            {
                Key = "Balance:StabilizationTime",
                Value = _settings.StabilizationTime + " " + Properties.Text.SecondUnit
            });
            textResult.AppendParameter(new TranslatableParameter
            {
                Key = "Balance:WeighingPanType",
                Value = _settings.PanTypeSelection.GetKey()
            });
            textResult.AppendParameter(new TranslatableParameter
            {
                Key = "Balance:StartTimerOnWeightDetection",
                Value = _settings.AutoStartSelection.GetKey()
            });
            textResult.AppendTitle(new Title { Key = "Balance:MeasurementResults" });
            textResult.AppendTableHeader(new TableHeader
            {
                Keys = new[]
                {
                    "Balance:Measurement",
                    "Balance:Center",
                    "Balance:Offcenter",
                    "Balance:Deviation",
                    "Balance:Position",
                    "Balance:Timestamp",
                    "Balance:CellTemperature"
                }
            });

            // One row per measurement; the deviation and position columns are filled only for
            // center measurements after the first, for example measurement 3 but not 1.
            foreach (McEccentricityTestMeasurement testMeasurement in BaseResult.TestMeasurements)
            {
                // Temperature shows Balance:NA when it is missing or flagged as not available;
                // otherwise it shows two decimals with °C, so 21.456 becomes 21.46°C.
                textResult.AppendTableRow(new TranslatableTableRow
                    {

                        Values = new[]
                        {
                            testMeasurement.Position.ToString(),
                            testMeasurement.CenterWeight != null ? FormatWeight(testMeasurement.CenterWeight) : string.Empty,
                            testMeasurement.OffCenterWeight != null ? FormatWeight(testMeasurement.OffCenterWeight) : string.Empty,
                            testMeasurement.IsCenterPosition && testMeasurement.Position > 1 ? FormatWeight(testMeasurement.Deviation) : string.Empty,
                            testMeasurement.IsCenterPosition && testMeasurement.Position > 1 ? testMeasurement.PanLocationKey : string.Empty,
                            testMeasurement.Timestamp?.ToString(),
                            !testMeasurement.Temperature.HasValue ? "Balance:NA" : (testMeasurement.IsTemperatureNa ? "Balance:NA" : $"{testMeasurement.Temperature:#.00}°C")
                        }
                    });
            }

            textResult.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
            textResult.AppendParameter(new Parameter
            {
                Key = "Balance:Tolerance",
                Value = FormatWeight(_settings.Tolerance)
            });
            textResult.AppendParameter(new Parameter
            {
                Key = "Balance:Deviation",
                Value = FormatWeight(McEccTestResult.EccentricityDeviationAbs)
            });
            // A TimeOut result is reported as TestResult.Timeout instead of the result's own
            // verdict.
            textResult.AppendParameter(new TranslatableParameter
            {
                Key = "Balance:TestResult",
                Value =  (Result == ExecutorResult.TimeOut ? TestResult.Timeout : BaseResult.TestResult).GetKey()
            });
            RecordService.AppendPart(textResult);
            RecordService.FinishRecord();
            if(_needsCustomerReportEntry)
            {
                try
                {
                    CreateCustomerReportEntry();
                }
                catch (Exception) { }
            }
        }


        /// <summary>
        /// Writes three tables into one section: the settings, one row per measurement with its pan
        /// location and center and off-center weights, and the overall deviation against the
        /// tolerance with a yes or no.
        /// </summary>
        private void CreateCustomerReportEntry()
        {
            Section ecentrictyTestSection = CreateReportSection();

            ICustomerReportItem testSettingsTable = ReportHelper.TableBuilder.createTable(ReportItemId.McEccentricityTestSettings.ToString(), Properties.Text.TestSettingsTitle, Properties.Text.Values);
            ReportHelper.TableBuilder.addDataRowToTable((Table)testSettingsTable, "", Properties.Text.Testload, FormatWeight(_settings.TestWeight));
            ReportHelper.TableBuilder.addDataRowToTable((Table)testSettingsTable, "", Properties.Text.StabilizationTime, _settings.StabilizationTime + " " + Properties.Text.SecondUnit);
            // The pan type is shown by its display attribute Name, converted with the invariant
            // culture.
            object panType = new EnumToDisplayAttributeConverter().Convert(_settings.PanTypeSelection, typeof(PanType), "Name", System.Globalization.CultureInfo.InvariantCulture);
            ReportHelper.TableBuilder.addDataRowToTable((Table)testSettingsTable, "", Properties.Text.WeighingPanType, (string)panType);
            ecentrictyTestSection.addChild(ref testSettingsTable);

            ICustomerReportItem resultTable = ReportHelper.TableBuilder.createTable(ReportItemId.McEccentricityTestMeasurements.ToString(), Properties.Text.Measurements, Properties.Text.Values, Properties.Text.Values);
            foreach (McEccentricityTestMeasurement measurement in BaseResult.TestMeasurements)
            {
                ReportHelper.TableBuilder.addDataRowToTable((Table)resultTable, "", GetPanLocation(measurement.Position), measurement.CenterWeight != null ? FormatWeight(measurement.CenterWeight) : string.Empty, measurement.OffCenterWeight != null ? FormatWeight(measurement.OffCenterWeight) : string.Empty);
            }
            ecentrictyTestSection.addChild(ref resultTable);

            ICustomerReportItem overallResultsTable = ReportHelper.TableBuilder.createTable(ReportItemId.McEccentricityTestOutcome.ToString(), Properties.Text.OverallResultsTitle, Properties.Text.Values);
            ReportHelper.TableBuilder.addDataRowToTable((Table)overallResultsTable, "", Properties.Text.EccentricityDeviation, FormatWeight(McEccTestResult.EccentricityDeviationAbs));
            ReportHelper.TableBuilder.addDataRowToTable((Table)overallResultsTable, "", Properties.Text.ManufacturerSpecification, FormatWeight(_settings.Tolerance));
            ReportHelper.TableBuilder.addDataRowToTable((Table)overallResultsTable, "", Properties.Text.SpecificationMet, BaseResult.TestResult == TestResult.Passed ? Properties.Text.Yes : Properties.Text.No);
            ecentrictyTestSection.addChild(ref overallResultsTable);

            _customerReportFileHandler.AddDataToFile(ecentrictyTestSection);
        }


        /// <summary>
        /// Position numbers 2, 4, 6 and 8 are the off-center places; every other number, including
        /// 1, 3, 5, 7 and 9, is center.
        /// </summary>
        private string GetPanLocation(int position)
        {
            string panlocation;
            switch (position)
            {
                case 2:
                    panlocation = Properties.Text.Leftfront;
                    break;
                case 4:
                    panlocation = Properties.Text.Leftrear;
                    break;
                case 6:
                    panlocation = Properties.Text.Rightrear;
                    break;
                case 8:
                    panlocation = Properties.Text.Rightfront;
                    break;
                default:
                    panlocation = Properties.Text.Center;
                    break;
            }
            return panlocation;
        }

        /// <summary>
        /// Picks a tone from the sequence number; numbers not listed, such as 0, 1 and 9, use 1174
        /// Hz. Console.Beep plays for 500 ms and returns only after the tone ends, so it holds the
        /// state machine pass that long.
        /// </summary>
        private static void Beep(int sequence)
        {
            int frequency = 1174;
            switch (sequence)
            {
                case 2:
                    frequency = 880;
                    break;
                case 3:
                    frequency = 987;
                    break;
                case 4:
                    frequency = 739;
                    break;
                case 5:
                    frequency = 783;
                    break;
                case 6:
                    frequency = 587;
                    break;
                case 7:
                    frequency = 783;
                    break;
                case 8:
                    frequency = 880;
                    break;
            }
            Console.Beep(frequency, 500);
        }

        /// <summary>
        /// On cancel, the customer report gets a section with only the title and the current
        /// Result, without tables.
        /// </summary>
        protected override Task OnCancelAsync()
        {
            if (_needsCustomerReportEntry)
            {
                Section section = CreateReportSection();
                _customerReportFileHandler.AddDataToFile(section);
            }
            return Task.FromResult(0);
        }

        /// <summary>
        /// The section id comes from MassComparatorTest.McEccentricity, and its status text is
        /// Result as a string.
        /// </summary>
        private Section CreateReportSection()
        {
            return new Section(MassComparatorTest.McEccentricity.ToString(),
                Properties.Text.Eccentricity, Result.ToString());
        }
    }
}
