/*
 * Runs a repeatability test on a balance with an external test weight as a polled state machine.
 * RunAsync calls RunStateMachine once per CycleTime until the state reaches Finished or
 * FinishedForRepeat. Callers never drive the machine directly: Undo, ConfirmTareWeight and the
 * base's other request setters store a single AsyncRequest, which the next cycle reads and clears.
 * Each cycle reads one weight sample, checks its unit and validity, and classifies it against
 * zero, tare and test-weight windows. It then moves the state on and stores empty-pan and loaded
 * weighings in the pending measurement. When the operator finishes or repeats, CreateRecord writes
 * the record and, when a report handler was given, a customer report section.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External
{
    /// <summary>
    /// This class can be used for instruments, that do external tests and do not have internal
    /// test mass to test the repeatability of the instrument, e.g. LFV_01, LFV_02,...
    /// </summary>
    public class ExternalRepeatabilityBaseTestActivity : RepeatabilityBaseTestActivity
    {
        #region Fields

        /// <summary>
        /// Used only to log exceptions that are swallowed while the record is built.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// The state machine removes this issue from PendingIssueProvider, but never adds it here.
        /// </summary>
        private static readonly Issue ReadabilityIssue = new Issue(IssueCategory.Error, Text.ReadabilityWarning);
        /// <summary>
        /// Fraction of the nominal weight passed as the tolerance argument of IsInRange for all
        /// three windows. Example: a 200 g test weight gives an 80 g tolerance around 0 g for the
        /// zero window and around 200 g for the load window. The tare window scales the tare weight
        /// instead, so a 50 g tare gets 20 g.
        /// </summary>
        private static readonly decimal TargetWeightTolerance = 0.4m;
        /// <summary>
        /// Set only by the constructor that takes a report handler and stays null otherwise, which
        /// is why _needsCustomerReportEntry guards its use.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly ICore _core;
        /// <summary>
        /// True only when the constructor with a customer report handler was used; CreateRecord
        /// checks it before writing the report section.
        /// </summary>
        private readonly bool _needsCustomerReportEntry;
        /// <summary>
        /// The measurement currently being filled. PrepareNewMeasurement replaces it and adds it to
        /// the result at once. Undo replaces it with the measurement returned by
        /// UndoAddWeightSample, and GetPreviousState reads it to choose the state to return to.
        /// </summary>
        private ExternalRepeatabilityBaseTestMeasurement _pendingMeasurement;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the name of the activity. It equals the key of the activity
        /// </summary>
        public override string Name => Text.ExternalRepeatabilityTestTitle;

        /// <summary>
        /// Gets the specification of the activity.
        /// </summary>
        /// <value>
        /// The specification of the activity.
        /// </value>
        public override RepeatabilityBaseSettings RepeatTestSettings => ActivityTestSettings ?? (ActivityTestSettings = new ExternalRepeatabilityBaseSettings());

        /// <summary>
        /// Gets the result of the activity.
        /// </summary>
        /// <value>
        /// The result of the activity.
        /// </value>
        public override RepeatabilityBaseTestResult RepeatTestResult => ActivityTestResult ?? (ActivityTestResult = new ExternalRepeatabilityBaseTestResult());

        /// <summary>
        /// Gets the specification of the activity.
        /// </summary>
        /// <value>
        /// The specification of the activity.
        /// </value>
        public ExternalRepeatabilityBaseSettings ExternalRepeatTestSettings => (ExternalRepeatabilityBaseSettings)RepeatTestSettings;

        /// <summary>
        /// Gets the result of the activity.
        /// </summary>
        /// <value>
        /// The result of the activity.
        /// </value>
        public ExternalRepeatabilityBaseTestResult ExternalRepeatTestResult => (ExternalRepeatabilityBaseTestResult)RepeatTestResult;

        /// <summary>
        /// Property, that returns, wether low load weights are available
        /// </summary>
        public bool IsLowLoadAvailable => ExternalRepeatTestSettings.IsLowLoadAvailable();



        /// <summary>
        /// Gets a reference to the instrument
        /// </summary>
        protected ICore Core => _core;
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalRepeatabilityBaseTestActivity"/> class.
        /// </summary>
        /// <param name="recordService">The recordService to write the records.</param>
        /// <param name="balance">The balance that should be used.</param>
        /// <param name="balanceModeManager">The balance mode manager that should be used.</param>
        /// <param name="weightProvider">The weight provider that should be used.</param>
        /// <param name="testSpecificationProvider">The test specification provider that should be used.</param>
        /// <param name="core">The core instance</param>
        public ExternalRepeatabilityBaseTestActivity(PRIRONOR.Calralio.Record.IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICore core)
            : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider)
        {
            // SwitchBalanceMode uses the balance mode manager and OnInitializeAsync uses the core,
            // so a null for either fails here rather than in the middle of a run.
            if (balanceModeManager == null)
            {
                throw new ArgumentNullException(nameof(balanceModeManager));
            }
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            // No handler is given, so CreateRecord skips the customer report entry.
            _needsCustomerReportEntry = false;
            _balanceModeManager = balanceModeManager;
            _core = core;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalRepeatabilityBaseTestActivity"/> class.
        /// </summary>
        /// <param name="recordService">The recordService to write the records.</param>
        /// <param name="balance">The balance that should be used.</param>
        /// <param name="balanceModeManager">The balance mode manager that should be used.</param>
        /// <param name="weightProvider">The weight provider that should be used.</param>
        /// <param name="testSpecificationProvider">The test specification provider that should be used.</param>
        /// <param name="core">The core instance</param>
        /// <param name="customerReportFileHandler">The instance, that handles the customer report file</param>
        public ExternalRepeatabilityBaseTestActivity(PRIRONOR.Calralio.Record.IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICore core, ICustomerReportFileHandler customerReportFileHandler)
            : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider)
        {
            if (balanceModeManager == null)
            {
                throw new ArgumentNullException(nameof(balanceModeManager));
            }
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            // This constructor enables the customer report entry and stores the handler as given.
            _needsCustomerReportEntry = true;
            _customerReportFileHandler = customerReportFileHandler;
            _balanceModeManager = balanceModeManager;
            _core = core;
        }



        #endregion Constructor

        #region Methods

        /// <summary>
        /// The method to initialize the activty.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Initialization needs a connected instrument; otherwise it throws
            // ConnectionRequiredException before any specification is loaded.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            // A unit in the loaded specification that the weighing layer cannot handle surfaces as
            // an InvalidOperationException with the localized message, and the original exception
            // is kept as the inner exception.
            try
            {
                await OnInitializeSpecificationAsync(cancellationToken);
            }
            catch (Weighing.UnsupportedUnitException ex)
            {
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, ex);
            }

            // Internal state is reset only after the specification has loaded; the base
            // initialization runs last.
            ResetInternal();
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has unsaved data.
        /// </summary>
        public override bool HasUnsavedData
        {
            // Once Finished, the record has been written, so nothing is unsaved. Before that,
            // changed settings count as unsaved even if no measurement has been taken.
            get
            {
                if (State == RepeatabilityState.Finished)
                {
                    return false;
                }
                if (ExternalRepeatTestSettings.HasModifications)
                {
                    return true;
                }
                // Only the first measurement is checked. Later measurements are created only after
                // an earlier one has received its test weighing, so if the first holds no
                // weighing, no other does.
                if (!ExternalRepeatTestResult.ReadOnlyTestMeasurements.Any())
                {
                    return false;
                }
                return ExternalRepeatTestResult.ReadOnlyTestMeasurements.First().EmptyPanWeighing != null || ExternalRepeatTestResult.ReadOnlyTestMeasurements.First().TestWeightWeighing != null;
            }
        }

        #region RunActivity overrides

        /// <summary>
        /// Runs the test activity.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // Entering SettingsConfirmed makes the first cycle reset the result, create the first
            // measurement and switch the balance mode.
            State = RepeatabilityState.SettingsConfirmed;
            try
            {
                // Drops any request stored before the run, so a stale TakeWeight or Undo cannot
                // act on the first cycle.
                AsyncReq = AsyncRequest.None;

                // Each pass runs one step and then waits CycleTime. Cancelling the token ends the
                // wait with OperationCanceledException, which the catch below handles.
                while (State != RepeatabilityState.Finished && State != RepeatabilityState.FinishedForRepeat)
                {
                    await RunStateMachine(cancellationToken);
                    await Task.Delay(CycleTime, cancellationToken);
                }
                // Finished raises completion. FinishedForRepeat instead keeps the settings, resets
                // the result to the same tolerance and test count, and returns to AwaitingStart so
                // the same test can run again.
                if (State == RepeatabilityState.Finished)
                {
                    RaiseCompleted();
                }
                else if (State == RepeatabilityState.FinishedForRepeat)
                {
                    PreResetInternal();
                    RepeatTestResult.Reset(RepeatTestSettings.Tolerance, RepeatTestSettings.NumberOfTestsRequested);
                    State = RepeatabilityState.AwaitingStart;
                }
                else
                {
                    ResetInternal();
                    State = RepeatabilityState.AwaitingStart;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a Reset request or cancellation, aborts the run and
                // returns to AwaitingStart. Only errors other than cancellation set
                // InstrumentBusy, and the exception is rethrown to the caller in every case.
                Result = ExecutorResult.Aborted;
                ResetInternal();
                State = RepeatabilityState.AwaitingStart;

                if (!(ex is OperationCanceledException))
                {
                    ErrorState = ErrorState.InstrumentBusy;
                }
                throw;
            }
        }

    /// <summary>
    /// Prepares a new measurement.
    /// </summary>
    private void PrepareNewMeasurement()
    {
        // Pretests come first and are named P1, P2 and so on; tests follow, numbered from 1.
        // Example: with 2 pretests requested, none finished gives "P1", one finished gives "P2",
        // and two finished with no test finished gives test "1".
        if (ExternalRepeatTestResult.NumberOfPretestMeasurementsFinished < ExternalRepeatTestSettings.NumberOfPretestsRequested)
        {
            _pendingMeasurement = new ExternalRepeatabilityBaseTestMeasurement(MeasurementType.Pretest,(("P" + (ExternalRepeatTestResult.NumberOfPretestMeasurementsFinished + 1)).ToString() ));
        }
        else
        {
            _pendingMeasurement = new ExternalRepeatabilityBaseTestMeasurement (MeasurementType.Test, (ExternalRepeatTestResult.NumberOfTestMeasurementsFinished + 1).ToString());
        }
        // The measurement joins the result as soon as it is created, before it holds any weighing.
        // For this reason CanUndo and HasUnsavedData check for weighings rather than relying on
        // counts alone.
        ExternalRepeatTestResult.AddTestMeasurement(_pendingMeasurement);
    }

    /// <summary>
    /// Gets the current weight of the weight provider.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The current weight sample.</returns>
    protected virtual async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
    {
        // Virtual so that derived activities can supply the sample another way; RunStateMachine
        // fetches at most one sample per cycle through this method.
        return await WeightProvider.GetCurrentWeight(cancellationToken);
    }

    /// <summary>
    /// The method to execute a tare operation.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token that can be used to abort the operation.</param>
    protected virtual async Task TareAsync(CancellationToken cancellationToken)
    {
        // Called only from the tare confirmation step, while State is Taring.
        await Balance.TareAsync(cancellationToken);
    }

    /// <summary>
    /// Runs the machine state.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token that can be used to cancel the executor.</param>
    protected override async Task RunStateMachine(CancellationToken cancellationToken)
    {
        // The pending request is read and cleared at once, so each request is handled in at most
        // one cycle. A request that does not fit the current state, such as Finish before
        // ReadyToFinish, is dropped.
        var request = AsyncReq;
        AsyncReq = AsyncRequest.None;

        if (request == AsyncRequest.Undo)
        {
            // Undo with no measurements does nothing. _pendingMeasurement is restored before
            // GetPreviousState runs, because that method reads its empty-pan weighing to pick the
            // state to return to.
            if (ExternalRepeatTestResult.ReadOnlyTestMeasurements.Any())
            {
                _pendingMeasurement = ExternalRepeatTestResult.UndoAddWeightSample();
                Result = ExecutorResult.NotSet;
                State = GetPreviousState();
            }
        }
        else if (request == AsyncRequest.Finish && State == RepeatabilityState.ReadyToFinish)
        {
            // State is set before the record is written, so RunAsync sees Finished after this
            // cycle and leaves its loop. The same holds for FinishedForRepeat below.
            State = RepeatabilityState.Finished;
            await CreateRecord(cancellationToken);
            return;
        }
        else if (request == AsyncRequest.Repeat && State == RepeatabilityState.ReadyToFinish)
        {
            State = RepeatabilityState.FinishedForRepeat;
            await CreateRecord(cancellationToken);
            return;
        }
        else if (request == AsyncRequest.Reset)
        {
            // Reset unwinds through RunAsync's catch, which resets internal data and returns to
            // AwaitingStart without setting InstrumentBusy.
            throw new OperationCanceledException();
        }
        else if (request == AsyncRequest.ClearTareWeight)
        {
            // GetPreviousState sends this request after undoing the first measurement of a tared
            // test. The tare is cleared and the cycle continues into the state switch.
            await Balance.ClearTareAsync(cancellationToken);
        }

        // No weighing is needed in these states, so the sample is not read and any earlier
        // weighing error is cleared.
        if (State == RepeatabilityState.ReadyToFinish || State == RepeatabilityState.Finished || State == RepeatabilityState.FinishedForRepeat)
        {
            ErrorState = ErrorState.NoError;
            return;
        }

        var currentWeightSample = await GetCurrentWeight(cancellationToken);

        bool isInZeroRange = false;
        bool isInLoadRange = false;
        bool isInTareRange = false;
        // In SettingsConfirmed the sample is read but not checked, so no error or range flag is
        // derived before the balance mode is switched.
        if (State != RepeatabilityState.ReadyToFinish && State != RepeatabilityState.SettingsConfirmed)
        {
            // A unit other than the test's measurement unit discards the sample, while Unit.None
            // is accepted. With the sample null, every range flag below is false, so no state can
            // advance.
            if (currentWeightSample.DisplayUnit != Weighing.Unit.None && currentWeightSample.DisplayUnit != ExternalRepeatTestSettings.MeasurementUnit)
            {
                currentWeightSample = null;
                ErrorState = ErrorState.WrongBalanceUnit;
            }
            else if (currentWeightSample.Reading == null || currentWeightSample.LoadRange != LoadRange.InRange)
            {
                // While the balance mode is switching, an invalid or out-of-range reading is
                // neither reported nor discarded. The range flags still stay false when Reading is
                // null.
                if (State != RepeatabilityState.SwitchingMode)
                {
                    currentWeightSample = null;
                    ErrorState = ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = ErrorState.NoError;
                }
            }
            else
            {
                ErrorState = ErrorState.NoError;
            }

            // The readability issue is removed when there is no reading or when the reading shows
            // at least TestWeightD decimals.
            if (currentWeightSample == null || currentWeightSample.Reading == null || currentWeightSample.Reading.Decimals >= ExternalRepeatTestSettings.TestWeightD)
            {
                PendingIssueProvider.RemoveIssue(ReadabilityIssue);
            }
            // All three flags need a reading. Each window is centred on its target, with 40
            // percent of the test or tare weight as the tolerance. With no tare weight, the tare
            // window has zero width.
            isInZeroRange = currentWeightSample?.Reading != null && currentWeightSample.Reading.IsInRange(Weight.Zero, new Weight(ExternalRepeatTestSettings.TestWeight.Gram * TargetWeightTolerance));
            isInLoadRange = currentWeightSample?.Reading != null && currentWeightSample.Reading.IsInRange(ExternalRepeatTestSettings.TestWeight, new Weight(ExternalRepeatTestSettings.TestWeight.Gram * TargetWeightTolerance));
            isInTareRange = currentWeightSample?.Reading != null && currentWeightSample.Reading.IsInRange(ExternalRepeatTestSettings.TareWeight, new Weight(ExternalRepeatTestSettings.TareWeight.Gram * TargetWeightTolerance));

        }

        switch (State)
        {
            // If the mode switch is cancelled, State stays at SettingsConfirmed and the next cycle
            // repeats the reset, the measurement creation and the switch.
            case RepeatabilityState.SettingsConfirmed:
                Result = ExecutorResult.NotSet;
                ExternalRepeatTestResult.Reset(ExternalRepeatTestSettings.Tolerance, ExternalRepeatTestSettings.NumberOfTestsRequested);
                PrepareNewMeasurement();
                bool hasSuccessfulySwitchedModes = await SwitchBalanceMode(cancellationToken);
                if (hasSuccessfulySwitchedModes)
                {
                    await StartStatusRecord(cancellationToken);
                    // During the switch, SwitchBalanceMode's callback already sets SwitchingMode
                    // or AwaitingPanEmptyConfirmation. This assignment fixes the final state once
                    // the start status has been recorded.
                    State = RepeatabilityState.AwaitingPanEmptyConfirmation;
                }
                break;

            case RepeatabilityState.AwaitingPanEmptyConfirmation:
                // Zeroing starts only on the operator's ConfirmPanEmpty request; otherwise the
                // state keeps waiting.
                if (request == AsyncRequest.ConfirmPanEmpty)
                {
                    State = RepeatabilityState.Zeroing;
                    try
                    {
                        // The linked source is kept in SubTaskCancellationToken while zeroing runs
                        // and is disposed by the using block afterwards.
                        using (SubTaskCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                        {
                            await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                        }
                    }
                    catch (TimeoutException)
                    {
                        // A zeroing timeout or cancellation ends the test at ReadyToFinish without
                        // throwing, so the operator can still finish and get a record. A Timeout
                        // result makes the record report TestResult.Timeout.
                        Result = ExecutorResult.Timeout;
                        State = RepeatabilityState.ReadyToFinish;
                        break;
                    }
                    catch (OperationCanceledException)
                    {
                        Result = ExecutorResult.Aborted;
                        State = RepeatabilityState.ReadyToFinish;
                        break;
                    }

                    // After zeroing, a positive tare weight leads to the tare steps. Otherwise the
                    // first weighing is the empty pan when zero readings are used, and the loaded
                    // pan when they are not.
                    if (ExternalRepeatTestSettings.TareWeight.Gram > 0m)
                    {
                        State = RepeatabilityState.AwaitingTareWeight;
                    }
                    else
                    {
                        if (ExternalRepeatTestSettings.IsUsingZeroReading)
                        {
                            State = RepeatabilityState.AwaitingEmptyTakeoverRequest;
                        }
                        else
                        {
                            State = RepeatabilityState.AwaitingLoad;
                        }
                    }
                }

                break;
            case RepeatabilityState.AwaitingTareWeight:
                // The tare step advances once the reading is inside the tare window; the operator
                // then confirms.
                if (isInTareRange)
                {
                    State = RepeatabilityState.AwaitingTareWeightTakeoverRequest;
                }
                break;
            case RepeatabilityState.AwaitingTareWeightTakeoverRequest:
                if (!isInTareRange)
                {
                    State = RepeatabilityState.AwaitingTareWeight;
                }
                // On ConfirmTareWeight the balance is tared and the machine waits for a stable
                // empty reading. With zero readings, that reading is stored automatically instead
                // of needing TakeWeight.
                if (request == AsyncRequest.ConfirmTareWeight)
                {
                    State = RepeatabilityState.Taring;
                    await TareAsync(cancellationToken);
                    State = RepeatabilityState.AwaitingEmptyStability;
                }
                break;
            case RepeatabilityState.AwaitingLoad:
                // Putting the test weight on moves to the takeover step without storing anything;
                // taking it off there returns here.
                if (isInLoadRange)
                {
                    State = RepeatabilityState.AwaitingWeightTakeoverRequest;
                }
                break;

            case RepeatabilityState.AwaitingWeightTakeoverRequest:
                if (!isInLoadRange)
                {
                    State = RepeatabilityState.AwaitingLoad;
                }
                else if (request == AsyncRequest.TakeWeight)
                {
                    // An unstable reading stores no weighing. AwaitingLoadStability stores it
                    // automatically once the reading settles inside the load window.
                    if (!currentWeightSample.IsStable)
                    {
                        State = RepeatabilityState.AwaitingLoadStability;
                    }
                    else
                    {
                        _pendingMeasurement.SetTestWeightWeighing(currentWeightSample);
                        // The count is compared after the weighing is stored. While fewer tests
                        // than requested have finished, the operator must unload and a new
                        // measurement is prepared. Otherwise the activity result is taken from the
                        // test result and the run waits to be finished.
                        if (ExternalRepeatTestResult.NumberOfTestMeasurementsFinished < ExternalRepeatTestSettings.NumberOfTestsRequested)
                        {
                            State = RepeatabilityState.AwaitingUnload;
                            PrepareNewMeasurement();
                        }
                        else
                        {
                            Result = ConvertTestResultToActivityResult(ExternalRepeatTestResult.TestResult);
                            State = RepeatabilityState.ReadyToFinish;
                        }
                    }
                }
                else
                {
                    // nothing to do
                }
                break;
            case RepeatabilityState.AwaitingLoadStability:
                    
                // Removing the weight before it settles cancels the automatic takeover and returns
                // to AwaitingLoad. The following lines repeat the storing logic of the TakeWeight
                // step.
                if (!isInLoadRange)
                {
                    State = RepeatabilityState.AwaitingLoad;
                }
                else

                if (currentWeightSample.IsStable)
                {
                    _pendingMeasurement.SetTestWeightWeighing(currentWeightSample);
                    if (ExternalRepeatTestResult.NumberOfTestMeasurementsFinished < ExternalRepeatTestSettings.NumberOfTestsRequested)
                    {
                        State = RepeatabilityState.AwaitingUnload;
                        PrepareNewMeasurement();
                    }
                    else
                    {
                        Result = ConvertTestResultToActivityResult(ExternalRepeatTestResult.TestResult);
                        State = RepeatabilityState.ReadyToFinish;
                    }
                }
                else
                {
                    // nothing to do
                }

                break;
            case RepeatabilityState.AwaitingUnload:
                // Once the pan is near zero, zero-reading tests wait for an empty takeover; other
                // tests go straight to waiting for the next load.
                if (isInZeroRange)
                {
                    State = ExternalRepeatTestSettings.IsUsingZeroReading ? RepeatabilityState.AwaitingEmptyTakeoverRequest : RepeatabilityState.AwaitingLoad;
                }
                break;
            case RepeatabilityState.AwaitingEmptyTakeoverRequest:
                // Follows the same pattern as the load takeover: a stable reading is stored at
                // once, and an unstable one is stored by AwaitingEmptyStability when it settles.
                if (!isInZeroRange)
                {
                    State = RepeatabilityState.AwaitingUnload;
                }
                else if (request == AsyncRequest.TakeWeight)
                {
                    if (currentWeightSample.IsStable)
                    {
                        _pendingMeasurement.SetEmptyPanWeighing(currentWeightSample);
                        State = RepeatabilityState.AwaitingLoad;
                    }
                    else
                    {
                        State = RepeatabilityState.AwaitingEmptyStability;
                    }
                }
                else
                {
                    // nothing to do
                }
                break;
            case RepeatabilityState.AwaitingEmptyStability:
                // Reached both from an unstable empty takeover and right after taring. Without
                // zero readings, the stable empty reading is only waited for, not stored.
                if (!isInZeroRange)
                {
                    State = RepeatabilityState.AwaitingUnload;
                }
                else

                if (currentWeightSample.IsStable)
                {
                    if (ExternalRepeatTestSettings.IsUsingZeroReading)
                    {
                        _pendingMeasurement.SetEmptyPanWeighing(currentWeightSample);
                    }
                    State = RepeatabilityState.AwaitingLoad;
                }
                else
                {
                    // nothing to do
                }
                break;
        }
    }

    /// <summary>
    /// Gets the previous state
    /// </summary>
    /// <returns>The previous state</returns>
    protected virtual RepeatabilityState GetPreviousState()
    {
        // The current State is returned unchanged only when zero readings are used, the restored
        // measurement has no empty-pan weighing and no measurement remains.
        var returnValue = State;
        // Without zero readings, every undo returns to waiting for the load. With them, a restored
        // measurement that still holds its empty-pan weighing also needs only the load again.
        if (!ExternalRepeatTestSettings.IsUsingZeroReading)
        {
            returnValue = RepeatabilityState.AwaitingLoad;
        }
        else
            if (_pendingMeasurement.EmptyPanWeighing != null)
        {
            returnValue = RepeatabilityState.AwaitingLoad;
        }
        else
            if (ExternalRepeatTestResult.ReadOnlyTestMeasurements.Any())
        {
            // Here the empty reading must be taken again. For the only measurement of a tared
            // test, the tare is undone through a ClearTareWeight request on the next cycle and the
            // tare step repeats; otherwise the machine waits for an unloaded pan.
            if (ExternalRepeatTestResult.ReadOnlyTestMeasurements.Count == 1)
            {
                if (ExternalRepeatTestSettings.TareWeight.Gram > 0m)
                {
                    AsyncReq = AsyncRequest.ClearTareWeight;
                    returnValue = RepeatabilityState.AwaitingTareWeight;
                }
                else
                {
                    returnValue = RepeatabilityState.AwaitingUnload;
                }
            }
            else
            {
                returnValue = RepeatabilityState.AwaitingUnload;
            }
        }
        return returnValue;
    }


    /// <summary>
    /// Converts the test result to the activity result.
    /// </summary>
    /// <param name="testResult">The test result.</param>
    /// <returns>The activity result.</returns>
    protected virtual ExecutorResult ConvertTestResultToActivityResult(TestResult testResult)
    {
        // Every result other than Passed, including Timeout, maps to Failed.
        return testResult == TestResult.Passed ? ExecutorResult.Successful : ExecutorResult.Failed;
    }

    /// <summary>
    /// Switches the balance mode if needed
    /// </summary>
    /// <param name="cancellationToken"></param>
    protected virtual async Task<bool> SwitchBalanceMode(CancellationToken cancellationToken)
    {
        // Returns false only when the switch is cancelled. Other exceptions propagate to RunAsync,
        // which reports InstrumentBusy.
        bool bResult = true;
        try
        {
            // The callback mirrors the manager's progress into State: Working shows SwitchingMode,
            // and any other manager state shows AwaitingPanEmptyConfirmation.
            await _balanceModeManager.EnsureModeAsync(BalanceMode.User,
                state => State = state == BalanceModeManagerState.Working ? RepeatabilityState.SwitchingMode : RepeatabilityState.AwaitingPanEmptyConfirmation,
                cancellationToken);
        }
        catch (OperationCanceledException)
        {
            bResult = false;
        }
        return bResult;
    }


    /// <summary>
    /// The method checks, whether the activity handles any pending measurements and has
    /// a possiblity to undo them
    /// Hint: The method is called frequently, do not make a write operation here
    /// </summary>
    public bool CanUndo()
    {
        // With a single measurement, undo is allowed only once it holds the first weighing of the
        // run: the empty pan with zero readings, otherwise the loaded pan. Two or more
        // measurements mean an earlier one already has its test weighing, because new measurements
        // are prepared only after that step.
        if (ExternalRepeatTestResult.ReadOnlyTestMeasurements.Count < 1)
        {
            return false;
        }

        if (ExternalRepeatTestResult.ReadOnlyTestMeasurements.Count == 1)
        {
            if (ExternalRepeatTestSettings.IsUsingZeroReading)
            {
                return ExternalRepeatTestResult.ReadOnlyTestMeasurements.Last().EmptyPanWeighing != null;
            }
            else
            {
                return ExternalRepeatTestResult.ReadOnlyTestMeasurements.Last().TestWeightWeighing != null;
            }
        }

        return true;
    }

    /// <summary>
    /// The method initializes the operation to take back/hold the last command to store data.
    /// This call is not blocking and can fail for any reason.
    /// </summary>
    public void Undo()
    {
        // Only records the request; the next RunStateMachine cycle performs it, and it does
        // nothing if no measurement exists.
        AsyncReq = AsyncRequest.Undo;
    }


    /// <summary>
    /// Confirms the tare weight has been put in the weighing pan.
    /// </summary>
    public void ConfirmTareWeight()
    {
        // Handled only in AwaitingTareWeightTakeoverRequest; in any other state the next cycle
        // drops it.
        AsyncReq = AsyncRequest.ConfirmTareWeight;
    }


    /// <summary>
    /// Creates the record.
    /// </summary>
    protected override async Task CreateRecord(CancellationToken cancellationToken)
    {
        // The record is named after the runtime type, so derived activities get their own record
        // names.
        RecordService.StartRecord(GetType().FullName);
        RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
        // The start status parts are appended outside the try, so they are present even if reading
        // the end status fails.
        RecordService.AppendPart(BalanceStartStatus);
        RecordService.AppendPart(AdjustmentStartStatus);

        // Any failure from here to the end of the formatted result is logged and the remaining
        // parts are skipped. The formatted result part is appended last, so it is either complete
        // or absent, and FinishRecord still runs.
        try
        {
            RecordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken));
            RecordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken));

            var recordPart = new FormattedResult();

            recordPart.AppendTitle(new Title()
            {
                Key = "Balance:TestSettingsTitle",
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:NominalWeight",
                Value = FormatWeight(ExternalRepeatTestSettings.TestWeight),
            });

            recordPart.AppendParameter(new TranslatableParameter()
            {
                Key = "Balance:WeightClass",
                Value = EnumToTranslatableKey.GetKey(ExternalRepeatTestSettings.WeightClass),
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:TareWeight",
                Value = FormatWeight(ExternalRepeatTestSettings.TareWeight),
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:Tolerance",
                Value = FormatWeight(ExternalRepeatTestSettings.Tolerance),
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:NumberOfPretests",
                Value = ExternalRepeatTestSettings.NumberOfPretestsRequested.ToString(),
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:NumberOfTests",
                Value = ExternalRepeatTestSettings.NumberOfTestsRequested.ToString(),
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:WithZeroReading",
                Value = ExternalRepeatTestSettings.IsUsingZeroReading ? Text.True : Text.False,
            });

            recordPart.AppendTitle(new Title()
            {
                Key = "Balance:MeasurementResults",
            });

            recordPart.AppendTableHeader(new TableHeader()
            {
                Keys = new[] { "Balance:Measurement", "Balance:WithoutTestWeight", "Balance:WithTestWeight", "Balance:Deviation", "Balance:Timestamp" },
            });

            // Writes one row per measurement, pretests included. A missing empty-pan or loaded
            // weighing passes null to FormatWeight. The cast matches the type
            // PrepareNewMeasurement creates.
            foreach (var measurement in ExternalRepeatTestResult.ReadOnlyTestMeasurements)
            {
                recordPart.AppendTableRow(new TableRow()
                {
                    Values = new[]
                    {
                        measurement.SampleId,
                        FormatWeight(measurement.EmptyPanWeighing?.Reading),
                        FormatWeight(measurement.TestWeightWeighing?.Reading),
                        FormatWeight(((ExternalRepeatabilityBaseTestMeasurement)measurement).Deviation),
                        measurement.Timestamp?.ToString(),
                    },
                });
            }

            recordPart.AppendTitle(new Title()
            {
                Key = "Balance:OverallResultsTitle",
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:Mean",
                Value = FormatWeight(ExternalRepeatTestResult.MeanDeviation),
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:Min",
                Value = FormatWeight(ExternalRepeatTestResult.MinDeviation),
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:Max",
                Value = FormatWeight(ExternalRepeatTestResult.MaxDeviation),
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:StandardDeviation",
                Value = FormatWeight(ExternalRepeatTestResult.StandardDeviation),
            });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:Tolerance",
                Value = FormatWeight(ExternalRepeatTestSettings.Tolerance),
            });

            // A zeroing timeout overrides the computed test result, so the record shows Timeout.
            recordPart.AppendParameter(new TranslatableParameter()
            {
                Key = "Balance:TestResult",
                Value = EnumToTranslatableKey.GetKey(Result == ExecutorResult.Timeout ? TestResult.Timeout :
                                                                                  ExternalRepeatTestResult.TestResult),
            });

            RecordService.AppendPart(recordPart);
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }
        RecordService.FinishRecord();

        // Report failures are ignored, so they never affect the written record or the run.
        if (_needsCustomerReportEntry)
        {
            try
            {
                CreateCustomerReportEntry();
            }
            catch (Exception)
            {
                // Do nothing in this case!
            }
        }
    }

    /// <summary>
    /// This method creates a customer report entry for the external balance tests
    /// </summary>
    private void CreateCustomerReportEntry()
    {
        // Create XML section
        Section customerReportSection = new Section("RP1Test", PRIRONOR.Calralio.Balance.Properties.Text.ExternalRepeatabilityTestTitle);
        // create table for test settings
        ICustomerReportItem testSettings = TableBuilder.createTable("RP1Test_Settings",
            Text.TestSettingsTitle, Text.Values);
        // The settings rows hold the test weight and tolerance, formatted the same way as in the
        // record.
        TableBuilder.addDataRowToTable((Table)testSettings, "",
            PRIRONOR.Calralio.Balance.Properties.Text.TestWeightTitle, base.FormatWeight(ExternalRepeatTestSettings.TestWeight));
        TableBuilder.addDataRowToTable((Table)testSettings, "",
            PRIRONOR.Calralio.Balance.Properties.Text.Tolerance, base.FormatWeight(ExternalRepeatTestSettings.Tolerance));
        customerReportSection.addChild(ref testSettings);

        // create table for measurement results
        ICustomerReportItem measurementResults = TableBuilder.createTable("RP1Test_MeasResults",
            Text.MeasurementResults, Text.Values);
        // Pre-incremented, so the rows read "Deviation 1", "Deviation 2" and so on, counting
        // pretests and tests alike.
        int cnt = 0;
        foreach (var measurementResult in ExternalRepeatTestResult.ReadOnlyTestMeasurements)
        {
            TableBuilder.addDataRowToTable((Table)measurementResults, "",
                Text.Deviation + " " + (++cnt).ToString(), base.FormatWeight(measurementResult.Deviation));
        }
        customerReportSection.addChild(ref measurementResults);

        // Create table for overall results
        ICustomerReportItem overAllResults = TableBuilder.createTable("RP1Test_OAResults",
            Text.OverallResultsTitle, Text.Values);
        TableBuilder.addDataRowToTable((Table)overAllResults, "", Text.Mean, base.FormatWeight(ExternalRepeatTestResult.MeanDeviation));
        TableBuilder.addDataRowToTable((Table)overAllResults, "", Text.Min, base.FormatWeight(ExternalRepeatTestResult.MinDeviation));
        TableBuilder.addDataRowToTable((Table)overAllResults, "", Text.Max, base.FormatWeight(ExternalRepeatTestResult.MaxDeviation));
        TableBuilder.addDataRowToTable((Table)overAllResults, "", Text.StandardDeviation, base.FormatWeight(ExternalRepeatTestResult.StandardDeviation));
        TableBuilder.addDataRowToTable((Table)overAllResults, "", Text.Tolerance, base.FormatWeight(ExternalRepeatTestSettings.Tolerance));
        // Unlike the record, the report holds the translated text of the test result and does not
        // apply the Timeout override.
        TableBuilder.addDataRowToTable((Table)overAllResults, "", Text.TestResult,
            LocalizationManager.Translate(EnumToTranslatableKey.GetKey(ExternalRepeatTestResult.TestResult)));
        customerReportSection.addChild(ref overAllResults);

        // Write file
        this._customerReportFileHandler.AddDataToFile<Section>(customerReportSection);
        }
        #endregion RunActivity overrides
        #endregion Methods
    }
}
