/*
 * Runs a combined external repeatability test on a balance, in which each cycle weighs the empty
 * pan and then a test weight, and writes the readings and results to a record and, optionally, to
 * a customer report. OnInitializeAsync loads the specification and resets the result. Each call to
 * RunStateMachine then consumes one pending request, reads the current weight and temperature, and
 * moves State on from where it is, so the test only progresses through repeated calls. Readings
 * accumulate in RepCombTestResult, which decides when the series is finished and whether its
 * absolute and ABA parts passed. RunStateMachine_Undo and CanUndo step back through the same
 * states, while CreateRecord, OnCancelAsync and PreResetInternal handle the end, cancellation and
 * reset of a run.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using Section = PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems.Section;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using Title = PRIRONOR.Calralio.Record.Title;


namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined
{
    /// <summary>
    /// Settings and results are the combined-test types. RepeatTestSettings and RepeatTestResult
    /// create them on first read, and RepCombTestSettings and RepCombTestResult expose them in
    /// typed form, so both views refer to the same objects.
    /// </summary>
    public abstract class ExternalRepeatabilityCombinedBaseTestActivity : RepeatabilityAbaBaseTestActivity
    {
        private static readonly ILogger Logger = new Logger();
        protected static readonly decimal DeflectionFactorUnload = 0.8M;

        /// <summary>
        /// Outcome of the absolute part. It is set when the series finishes or when zeroing times
        /// out or is cancelled, and it goes back to Undetermined on undo from ReadyToFinish and on
        /// reset.
        /// </summary>
        private TestResult _testResultAbs;
        /// <summary>
        /// Outcome of the ABA part, set and cleared at the same points as _testResultAbs.
        /// </summary>
        private TestResult _testResultAba;
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        /// <summary>
        /// True only when a customer report handler was passed to the constructor; every use of
        /// _customerReportFileHandler in this class is guarded by it.
        /// </summary>
        private readonly bool _needsCustomerReportEntry;
        /// <summary>
        /// Three-valued: true or false selects the mandatory or optional report type and name, and
        /// null leaves both empty.
        /// </summary>
        private readonly bool? _isMandatoryTest;


        /// <summary>
        /// Type string for the customer report section. For example, with isMandatoryTest false it
        /// is the name of McExternalRepeatabilityCombinedOptional, and with null it is the empty
        /// string.
        /// </summary>
        protected virtual string TestType
        {
            get
            {
                if (_isMandatoryTest == true)
                {
                    return MassComparatorTest.McExternalRepeatabilityCombinedMandatory.ToString();
                }

                if (_isMandatoryTest == false)
                {
                    return MassComparatorTest.McExternalRepeatabilityCombinedOptional.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Display name for the customer report section, chosen by the same three cases as
        /// TestType.
        /// </summary>
        protected virtual string TestName
        {
            get
            {
                if (_isMandatoryTest == true)
                {
                    return Text.RepeatabilityCombinedMandatory;
                }

                if (_isMandatoryTest == false)
                {
                    return Text.RepeatabilityCombinedOptional;
                }

                return string.Empty;
            }
        }
        public override string Name
        {
            get { return Text.RepeatabilityCombinedextMCTestTitle; }
        }

        public override RepeatabilityBaseSettings RepeatTestSettings
        {
            // The settings are created on first read and stored in ActivityTestSettings, so later
            // reads return the same instance that RepCombTestSettings casts.
            get { return ActivityTestSettings ?? (ActivityTestSettings = new ExternalRepeatabilityCombinedTestSettings()); }
        }

        public override RepeatabilityBaseTestResult RepeatTestResult
        {
            // The result is created lazily in the same way and kept in ActivityTestResult, so
            // measurements recorded through RepCombTestResult show up in RepeatTestResult.
            get { return ActivityTestResult ?? (ActivityTestResult = new ExternalRepeatabilityCombinedTestResult()); }
        }

        public ExternalRepeatabilityCombinedTestSettings RepCombTestSettings
        {
            // The cast throws InvalidCastException if ActivityTestSettings already holds a
            // settings object of another type.
            get { return (ExternalRepeatabilityCombinedTestSettings)RepeatTestSettings; }
        }

        public ExternalRepeatabilityCombinedTestResult RepCombTestResult
        {
            // The cast has the same requirement: ActivityTestResult must hold the combined result
            // type.
            get { return (ExternalRepeatabilityCombinedTestResult)RepeatTestResult; }
        }

        public TestResult TestResultAba
        {
            get { return _testResultAba; }
            // The setter raises a change notification so that listeners bound to TestResultAba see
            // each new outcome.
            set
            {
                _testResultAba = value;
                RaisePropertyChanged("TestResultAba");
            }
        }
        public TestResult TestResultAbs
        {
            get { return _testResultAbs; }
            // The setter raises a change notification for TestResultAbs, which matters because
            // both results are often assigned together in one statement.
            set
            {
                _testResultAbs = value;
                RaisePropertyChanged("TestResultAbs");
            }
        }

        /// <summary>
        /// Both trailing parameters are optional. Without a handler, no customer report entry is
        /// written, and without isMandatoryTest, TestType and TestName are empty.
        /// </summary>
        public ExternalRepeatabilityCombinedBaseTestActivity(IRecordService recordService, IBalance balance,
            IBalanceModeManager balanceModeManager, IBalanceInfo balanceInfo, ICore core,
            IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICustomerReportFileHandler customerReportFileHandler = null, bool? isMandatoryTest = null) : base(
            recordService, balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider)
        {
          
            // The flag is computed once here, so the handler cannot be supplied later.
            _needsCustomerReportEntry = customerReportFileHandler != null;
            _customerReportFileHandler = customerReportFileHandler;
            _isMandatoryTest = isMandatoryTest;
        }
        #region Initialization
        /// <summary>
        /// Requires a connected core. It fetches the ABA repeatability specification, puts the
        /// settings back to their defaults and clears the result before the base initialization
        /// runs.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (Core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                RepeatTestSettings.Specification = await TestSpecificationProvider.GetRepeatabilityAbaSpecification(cancellationToken);

                // Defaults must be restored before Reset, so the result is sized with the default
                // test weight, tolerances, unit and cycle counts, not with values left over from a
                // previous run.
                RepeatTestSettings.ResetToDefaults();
                RepCombTestResult.Reset(RepeatTestSettings.TestWeight, RepCombTestSettings.ToleranceAba, RepeatTestSettings.Tolerance,
                    RepeatTestSettings.MeasurementUnit, RepCombTestSettings.NumberOfPretestsRequested, RepCombTestSettings.NumberOfTestsRequested);
            }
            catch (UnsupportedUnitException ex)
            {
                // The unsupported-unit failure is rethrown as InvalidOperationException with a
                // localized message, and the original exception is kept as the inner exception.
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, ex);
            }

            await base.OnInitializeAsync(cancellationToken);
        }
        #endregion Initialization

        #region StateMachine
        /// <summary>
        /// One step of the test. It takes the pending request, refreshes the weight sample and the
        /// error state, and then acts according to the current State. A request that the current
        /// state does not expect is dropped, because AsyncReq is cleared before the switch.
        /// </summary>
        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // Reading and clearing AsyncReq at the start means that each request is seen by
            // exactly one pass, and a new request set during the awaits below waits for the next
            // pass.
            AsyncRequest req = AsyncReq;
            AsyncReq = AsyncRequest.None;

            if (req == AsyncRequest.Undo)
            {
                // Undo is applied before the weight is read, so the switch below already runs on
                // the state that undo chose. req is still Undo there, so it matches no other
                // request.
                RunStateMachine_Undo();
            }

            IWeightSample currentWeightSample = null;
           
            bool isInZeroRange = false;
            bool isInLoadRange = false;
            decimal? currentWeightTemperature = null;

            // In ReadyToFinish no weight is read. currentWeightSample stays null, and the range
            // flags stay false.
            if (State != RepeatabilityState.ReadyToFinish)
            {
                currentWeightSample = await WeightProvider.GetCurrentWeight(cancellationToken);

                // The load-cell temperature is only read for models that are not approved.
                // Otherwise it stays null and is passed on as null with the measurement.
                if (!IsApprovedModel)
                {
                    try
                    {
                        // If this call throws NullReferenceException, the temperature simply stays
                        // null and the pass continues.
                        currentWeightTemperature = await this.Balance.GetLoadCellTemperature(cancellationToken);
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
                

                // A display unit of None is accepted. Any other unit must match the configured
                // measurement unit, or the sample is flagged as being in the wrong unit.
                if (currentWeightSample.DisplayUnit != Weighing.Unit.None && currentWeightSample.DisplayUnit != RepeatTestSettings.MeasurementUnit)
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                }
                else if (currentWeightSample.Reading == null  || currentWeightSample.LoadRange != LoadRange.Weighing)
                {
                    // A missing reading or a load range other than Weighing makes the sample
                    // unusable. The range flags then stay false, so no state that waits for zero
                    // or for load can advance.
                    ErrorState = ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = ErrorState.NoError;
                    if (currentWeightSample.Reading != null)
                    {
                        // Both bands use 10 percent of the test weight as tolerance. For example,
                        // with a 200 g test weight, the zero band is centred on 0 g and the load
                        // band on 200 g, each with a 20 g tolerance.
                        isInZeroRange = currentWeightSample.Reading.IsInRange(Weight.Zero, new Weight(RepeatTestSettings.TestWeight.Gram * 0.1m));
                        isInLoadRange = currentWeightSample.Reading.IsInRange(RepeatTestSettings.TestWeight, new Weight(RepeatTestSettings.TestWeight.Gram * 0.1m));
                     
                    }
                  
                }

            }

            switch (State)
            {
                // Confirming the settings clears the result again with the confirmed values,
                // switches the balance mode and records the start status before asking for an
                // empty pan.
                case RepeatabilityState.SettingsConfirmed:
                    if (req == AsyncRequest.ConfirmSettings)
                    {
                        RepCombTestResult.Reset(RepeatTestSettings.TestWeight, RepCombTestSettings.ToleranceAba, RepeatTestSettings.Tolerance,
                            RepeatTestSettings.MeasurementUnit, RepCombTestSettings.NumberOfPretestsRequested, RepCombTestSettings.NumberOfTestsRequested);

                        // These two awaits complete before the state changes, so the pan-empty
                        // prompt appears only after the mode switch and the status record.
                        await SwitchBalanceMode(cancellationToken);
                        await StartStatusRecord(cancellationToken);
                        State = RepeatabilityState.AwaitingPanEmptyConfirmation;
                    }
                  
                    break;
                case RepeatabilityState.AwaitingPanEmptyConfirmation:
                    if (req == AsyncRequest.ConfirmPanEmpty)
                    {
                        try
                        {
                            // The sub-task source lets zeroing be cancelled on its own and is
                            // disposed after each attempt. Its token is linked to the outer token
                            // below, so cancelling the whole activity also cancels zeroing.
                            using (SubTaskCancellationToken = new CancellationTokenSource())
                            {
                                // State shows Zeroing while the balance is being zeroed, and then
                                // moves on to the first empty-pan reading.
                                State = RepeatabilityState.Zeroing;
                                using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                                {
                                    await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                                }
                                State = RepeatabilityState.AwaitingWithoutTestWeight;
                                // Opens the first measurement slot once zeroing has succeeded.
                                RepCombTestResult.SetNextMeasurement();
                            }
                 
                        }
                        catch (ConnectorException)
                        {
                            // A connection failure ends the run as Failed and then rethrows, so
                            // the caller sees the error. The test results are left unchanged.
                            Result = ExecutorResult.Failed;
                            State = RepeatabilityState.ReadyToFinish;
                         
                            throw;
                        }
                        catch (TimeoutException)
                        {
                            // A zeroing timeout marks both parts as Timeout and ends the run as
                            // Failed without rethrowing.
                            TestResultAbs = TestResultAba = TestResult.Timeout;
                            Result = ExecutorResult.Failed;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancellation during zeroing marks both parts as Cancelled, ends the
                            // run as Cancelled and does not rethrow.
                            TestResultAbs = TestResultAba = TestResult.Cancelled;
                            Result = ExecutorResult.Cancelled;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                    }
                    break;
                case RepeatabilityState.AwaitingWithoutTestWeight:
                    
                    
                    // With auto start active, the stabilization timer starts at once, using the
                    // configured time and 1000 as its second argument. Otherwise the test waits
                    // for a TakeWeight request before starting the timer.
                    if (RepCombTestSettings.AutoStartSelection == EAutoStart.Active)
                    {
                       
                        StabilizationTimer.Initialize(RepCombTestSettings.StabilizationTime, 1000);
                        State = RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest;
                    }
                    else
                    {
                        State = RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest2;
                    }
                    break;
                // Waits for the TakeWeight request that turns the current empty-pan sample into
                // the reading without test weight.
                case RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest:
                    if (req == AsyncRequest.TakeWeight)
                    {
                        State = RepeatabilityState.TakingWithoutTestWeightMeasurement;
                    }

                  
                    break;
                case RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest2:
                    if (req == AsyncRequest.TakeWeight)
                    {
                        // In manual mode, the first TakeWeight only starts the stabilization
                        // timer. A second TakeWeight, received in the state set here, takes the
                        // reading.
                        StabilizationTimer.Initialize(RepCombTestSettings.StabilizationTime, 1000);
                        State = RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest;
                    }
                    break;
                case RepeatabilityState.TakingWithoutTestWeightMeasurement:
                    // The timer is ended before the sample from this pass is stored as the reading
                    // without test weight, and a beep confirms the capture.
                    StabilizationTimer.End();
                    RepCombTestResult.SetMeasurementWithoutTestWeight(currentWeightSample);
                    Console.Beep(1000, 500);
                    State = RepeatabilityState.AwaitingTestWeightLoad;
                  
                    break;

                // Waits for a stable reading inside the zero band before asking for the test
                // weight.
                case RepeatabilityState.AwaitingEmptyStability:
                   
                    if (isInZeroRange && currentWeightSample.IsStable)
                    {
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                    }
                   
                    break;

                case RepeatabilityState.AwaitingTestWeightLoad:
                    
                    // Nothing happens until the reading enters the load band around the test
                    // weight, for example 180 g to 220 g for a 200 g weight.
                    if (isInLoadRange)
                    {
                        if (RepCombTestSettings.AutoStartSelection == EAutoStart.Active)
                        {
                            StabilizationTimer.Initialize(RepCombTestSettings.StabilizationTime, 1000);
                            State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                        }
                        else
                        {
                            State = RepeatabilityState.AwaitingTestWeightTakeoverRequest2;
                        }
                    }
                 
                    break;
                case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
                    // An unusable sample stops the timer and parks the test in a separate state
                    // until valid readings return.
                    if (ErrorState == ErrorState.NoValidWeight)
                    {
                        StabilizationTimer.Stop();
                        State = RepeatabilityState.AwaitingTestWeightTakeoverRequestNoValidWeight;
                    }
                    else
                    {
                        
                        // Leaving the load band stops the timer and goes back to waiting for the
                        // load. Both checks run, so a TakeWeight request in the same pass still
                        // moves on to TakingMeasurement.
                        if (!isInLoadRange)
                        {
                            StabilizationTimer.Stop();
                            State = RepeatabilityState.AwaitingTestWeightLoad;
                        }
                      
                        if (req == AsyncRequest.TakeWeight)
                        {
                            State = RepeatabilityState.TakingMeasurement;
                        }
                    }
                    break;
                case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
                    
                    // Manual mode: while the weight is off the load band the test returns to
                    // waiting for the load. Inside the band, a TakeWeight request starts the
                    // timer.
                    if (!isInLoadRange)
                    {
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                    }
                    else
                    {
                       
                        if (req == AsyncRequest.TakeWeight)
                        {
                            StabilizationTimer.Initialize(RepCombTestSettings.StabilizationTime, 1000);
                            State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                        }
                    }
                   
                    break;
                case RepeatabilityState.TakingMeasurement:
                    StabilizationTimer.End();
                    // Stores the loaded reading together with the temperature read in this pass,
                    // which may be null.
                    RepCombTestResult.SetMeasurement(currentWeightSample, currentWeightTemperature);
                    Console.Beep(1000, 500);

                    // The result object decides when all requested pre-tests and tests are
                    // complete. Until then each loaded reading is followed by an unload.
                    if (RepCombTestResult.IsMeasurementFinished())
                    {
                        TestResultAbs = RepCombTestResult.TestResultAbsolute;
                        TestResultAba = RepCombTestResult.TestResult;
                        // The run succeeds only if both the absolute part and the ABA part passed.
                        // Any other combination, including one that is still undetermined, ends
                        // with Warning.
                        Result = RepCombTestResult.TestResultAbsolute == TestResult.Passed && RepeatTestResult.TestResult == TestResult.Passed ? ExecutorResult.Succeeded : ExecutorResult.Warning;
                        State = RepeatabilityState.ReadyToFinish;
                    }
                    else
                    {
                        State = RepeatabilityState.AwaitingTestWeightUnload;
                    }
                   
                    break;

                case RepeatabilityState.AwaitingTestWeightUnload:
                   
                    // Unloading counts once a valid reading falls below 20 percent of the test
                    // weight. For example, with 200 g, a reading under 200 g minus 160 g, that is
                    // 40 g, starts the next cycle and opens a new measurement slot.
                    if (ErrorState == ErrorState.NoError && currentWeightSample != null &&
                        currentWeightSample.Reading < RepeatTestSettings.TestWeight - new Weight(RepeatTestSettings.TestWeight.Gram *  0.8m))
                    {
                        State = RepeatabilityState.AwaitingWithoutTestWeight;
                        RepCombTestResult.SetNextMeasurement();
                    }
                   
                    break;

                // Reached after undo. It uses the same 20 percent threshold, but goes back to
                // waiting for the load, because the undone loaded reading must be taken again.
                case RepeatabilityState.AwaitingTestWeightUnloadUndo:
                   
                    if (ErrorState == ErrorState.NoError && currentWeightSample != null &&
                        (currentWeightSample.Reading < RepeatTestSettings.TestWeight - new Weight(RepeatTestSettings.TestWeight.Gram * 0.8m)))
                    {
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                    }
                 

                    break;
                // After undo from a loaded takeover, the test waits for the reading to return to
                // the zero band before repeating the empty-pan reading.
                case RepeatabilityState.AwaitingTestWeightTakeoverRequestUndo:
                    
                    if (isInZeroRange)
                    {
                        State = RepeatabilityState.AwaitingWithoutTestWeight;
                    }
                   
                    break;
                // After undo, the test waits for a valid reading outside the load band, which
                // means the test weight is off, before repeating the empty-pan reading.
                case RepeatabilityState.AwaitingWithoutTestWeightUndo:
                   
                    if (ErrorState == ErrorState.NoError && currentWeightSample != null && !isInLoadRange)
                    {
                        State = RepeatabilityState.AwaitingWithoutTestWeight;
                    }
                    
                    break;
                case RepeatabilityState.AwaitingTestWeightTakeoverRequestNoValidWeight:
                    
                    // When valid readings return, the timer is started again only if its Counter
                    // is above zero, and the loaded takeover resumes.
                    if (ErrorState == ErrorState.NoError)
                    {
                        if (StabilizationTimer.Counter > 0)
                        {
                            StabilizationTimer.Initialize(RepCombTestSettings.StabilizationTime, 1000);
                        }
                        State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                    }

                    break;

                // Only an explicit Finish request ends the activity. Until then undo can still
                // reopen the series.
                case RepeatabilityState.ReadyToFinish:
                    if (req == AsyncRequest.Finish)
                    {
                        State = RepeatabilityState.Finished;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stepping back does nothing while no measurement exists. Otherwise the result drops its
        /// latest entry, and State moves to an undo state, or to the state before it, that waits
        /// for the pan to match the reading that must be repeated.
        /// </summary>
        public override void RunStateMachine_Undo()
        {
            // The stabilization timer is ended first, so no countdown continues into the state
            // that undo selects.
            StabilizationTimer.End();

            if (RepeatTestResult.ReadOnlyTestMeasurements.Any())
            {
              
                RepCombTestResult.Undo();

                switch (State)
                {
                    case RepeatabilityState.AwaitingWithoutTestWeight:
                    case RepeatabilityState.TakingWithoutTestWeightMeasurement:
                        break;
                    case RepeatabilityState.AwaitingTestWeightUnload:
                        State = RepeatabilityState.AwaitingTestWeightUnloadUndo;
                        break;
                    case RepeatabilityState.AwaitingTestWeightUnloadUndo:
                        // Any() is checked again after Undo. If the last measurement was removed,
                        // the test goes back to the pan-empty confirmation instead of the takeover
                        // undo state.
                        State =
                            RepeatTestResult.ReadOnlyTestMeasurements.Any()
                                ? RepeatabilityState.AwaitingTestWeightTakeoverRequestUndo
                                : RepeatabilityState.AwaitingPanEmptyConfirmation;
                        break;
                    case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
                        State =
                            RepeatTestResult.ReadOnlyTestMeasurements.Any()
                                ? RepeatabilityState.AwaitingWithoutTestWeightUndo
                                : RepeatabilityState.AwaitingPanEmptyConfirmation;
                        break;
                    case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
                        State =
                            RepeatTestResult.ReadOnlyTestMeasurements.Any()
                                ? RepeatabilityState.AwaitingWithoutTestWeightUndo
                                : RepeatabilityState.AwaitingPanEmptyConfirmation;
                        break;
                    case RepeatabilityState.AwaitingTestWeightLoad:
                        State =
                            RepeatTestResult.ReadOnlyTestMeasurements.Any()
                                ? RepeatabilityState.AwaitingTestWeightUnloadUndo
                                : RepeatabilityState.AwaitingPanEmptyConfirmation;
                        break;
                    // Undoing during the empty-pan takeover goes back to waiting for the test
                    // weight load.
                    case RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest:
                    case RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest2:
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                        break;
                    // Reopens a finished series. Both outcomes go back to Undetermined, and the
                    // test waits for the weight to be unloaded.
                    case RepeatabilityState.ReadyToFinish:
                        State = RepeatabilityState.AwaitingTestWeightUnloadUndo;
                        TestResultAbs = TestResult.Undetermined;
                        TestResultAba = TestResult.Undetermined;
                        break;
                }
            }
        }

        /// <summary>
        /// Undo is refused while settings still await confirmation, and otherwise whenever the
        /// result object reports that nothing can be undone.
        /// </summary>
        public override bool CanUndo()
        {
            if (State == RepeatabilityState.AwaitingSettingsConfirmation)
            {
                return false;
            }
            if (!RepCombTestResult.CanUndo())
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// In the two empty-pan takeover states, the request is queued here for RunStateMachine. In
        /// every other state the base class handles it.
        /// </summary>
        public override void TakeWeight()
        {
            if (State == RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest || State == RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest2)
            {
                AsyncReq = AsyncRequest.TakeWeight;
            }
            else
            {
                base.TakeWeight();
            }
        }
        #endregion StateMachine
        /// <summary>
        /// Builds the record from start and end status parts, a settings block, one table row per
        /// measurement and the absolute and ABA summaries. An error while building is logged, and
        /// FinishRecord still runs, so a record is always closed.
        /// </summary>
        protected override async Task CreateRecord(CancellationToken cancellationToken)
        {
            try
            {
                // The record is keyed by the runtime type name, so each derived activity gets its
                // own record type.
                RecordService.StartRecord(GetType().FullName);
                RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
                RecordService.AppendPart(BalanceStartStatus);
                RecordService.AppendPart(AdjustmentStartStatus);
                RecordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken));
                RecordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken));
                FormattedResult recordPart = new FormattedResult();

                recordPart.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
                recordPart.AppendParameter(new Parameter { Key = "Balance:TestWeightTitle", Value = FormatWeight(RepeatTestSettings.TestWeight) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:ToleranceABA", Value = FormatWeight(RepCombTestSettings.ToleranceAba) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:Toleranceabsolute", Value = FormatWeight(RepCombTestSettings.Tolerance) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:StabilizationTime", Value = RepAbaTestSettings.StabilizationTime + " " + Text.SecondUnit });
                recordPart.AppendParameter(new Parameter { Key = "Balance:NoOfNonReportedABAcycles", Value = RepAbaTestSettings.NumberOfPretestsRequested.ToString() });
                recordPart.AppendParameter(new Parameter { Key = "Balance:NumberOfABAcycles", Value = RepAbaTestSettings.NumberOfTestsRequested.ToString() });
                recordPart.AppendParameter(new TranslatableParameter { Key = "Balance:Method_", Value = RepAbaTestSettings.MethodSelection.GetKey() });
                recordPart.AppendParameter(new TranslatableParameter { Key = "Balance:StartTimerOnWeightDetection", Value = RepAbaTestSettings.AutoStartSelection.GetKey() });
                recordPart.AppendTitle(new Title { Key = "Balance:MeasurementResults" });
                recordPart.AppendTableHeader(new TableHeaderRptAbaComb
                {
                    Keys = new[] { "Balance:Nr", "Balance:WithoutWeight", "Balance:AReading", "Balance:BReading", "Balance:DifferenceAbsolute", "Balance:Difference", "Balance:Timestamp", "Balance:CellTemperature" }
                });
                foreach (var measurement in RepeatTestResult.ReadOnlyTestMeasurements)
                {
                    ExternalRepeatabilityCombinedTestMeasurement repAbaMeasurement = (ExternalRepeatabilityCombinedTestMeasurement)measurement;

                    // Missing readings or differences become empty cells. The temperature shows
                    // the localized NA text when it is flagged as not available, and otherwise
                    // uses the format #.00, so 23.456 gives 23.46°C and 0.5 gives .50°C.
                    recordPart.AppendTableRow(new TableRowRptAbaComb
                    {
                        Values = new[]
                        {
                            measurement.SampleId,
                            repAbaMeasurement.WithoutWeight != null ? FormatWeight(repAbaMeasurement.WithoutWeight.Reading) : "",
                            repAbaMeasurement.AReading != null ? FormatWeight(repAbaMeasurement.AReading?.Reading) : "",
                            repAbaMeasurement.BReading != null ? FormatWeight(repAbaMeasurement.BReading?.Reading) : "",
                            repAbaMeasurement.DifferenceAbsolute != null ? FormatWeight(repAbaMeasurement.DifferenceAbsolute) : "",
                            repAbaMeasurement.Difference != null ? FormatWeight(repAbaMeasurement.Difference) : "",
                            measurement.Timestamp?.ToString("T"),
                            repAbaMeasurement.IsTemperatureNa ? Text.ResourceManager.GetString("NA") : $"{repAbaMeasurement.Temperature:#.00}°C"
                        }
                    });
                }

                recordPart.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
                recordPart.AppendParameter(new Parameter { Key = "Balance:AbsoluteRepeatability", Value = "" });
                recordPart.AppendParameter(new Parameter { Key = "Balance:Mean", Value = FormatWeight(RepCombTestResult.MeanDifferenceAbsolute) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:Min", Value = FormatWeight(RepCombTestResult.MinDifferenceAbsolute) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:Max", Value = FormatWeight(RepCombTestResult.MaxDifferenceAbsolute) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:StandardDeviationAbsolute", Value = FormatWeight(RepCombTestResult.StandardDeviationAbsolute) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(RepCombTestResult.Tolerance) });
                // A Failed run is reported with the Timeout key instead of the computed result.
                // This covers connector failures as well as timeouts.
                recordPart.AppendParameter(new TranslatableParameter { Key = "Balance:TestResult", Value = Result == ExecutorResult.Failed ? TestResult.Timeout.GetKey() : RepCombTestResult.TestResultAbsolute.GetKey() });
                recordPart.AppendParameter(new Parameter { Key = "", Value = "" });
                recordPart.AppendParameter(new Parameter { Key = "Balance:RepeatabilityABA", Value = "" });
                recordPart.AppendParameter(new Parameter { Key = "Balance:MeanOfDifferences", Value = FormatWeight(RepAbaTestResult.MeanDifference) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:MinOfDifferences", Value = FormatWeight(RepAbaTestResult.MinDifference) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:MaxOfDifferences", Value = FormatWeight(RepAbaTestResult.MaxDifference) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:StandardDeviationABA", Value = FormatWeight(RepeatTestResult.StandardDeviation) });
                recordPart.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(RepAbaTestResult.ToleranceAba) });
                recordPart.AppendParameter(new TranslatableParameter { Key = "Balance:TestResult", Value = Result == ExecutorResult.Failed ? TestResult.Timeout.GetKey() : RepeatTestResult.TestResult.GetKey() });

                RecordService.AppendPart(recordPart);

            }
            catch (Exception ex)
            {
                // Only the error is logged here. The record is still finished below with whatever
                // parts were appended.
                Logger.Error(ex);
            }

            RecordService.FinishRecord();

            // The customer report entry is written after the record is finished, and any exception
            // it throws is discarded, so it cannot affect the record.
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
        /// Writes one report section with three tables: the test settings, the measurements and the
        /// overall absolute and ABA results. The section is then handed to the file handler, which
        /// is present whenever _needsCustomerReportEntry is true.
        /// </summary>
        private void CreateCustomerReportEntry()
        {
            Section section = CreateReportSection();
            ICustomerReportItem table = TableBuilder.createTable(ReportItemId.TestSetting.ToString(), Text.TestSettingsTitle,
                Text.Values);
            TableBuilder.addDataRowToTable((Table)table, "@@", Text.Testload,
                FormatWeight(RepeatTestSettings.TestWeight));
            TableBuilder.addDataRowToTable((Table)table, "@@", Text.StabilizationTime,
                RepAbaTestSettings.StabilizationTime + " " + Text.SecondUnit);
            section.addChild(ref table);

            ICustomerReportItem tableMeasurements = TableBuilder.createTable(ReportItemId.TestMeasurements.ToString(), Text.Measurements,
                Text.NoLoad, Text.Testload, Text.DeviationAbsolute, Text.DeviationAba);

            // Tells the report how many leading rows belong to pre-tests, two per pre-test cycle.
            // For example, 2 requested pre-tests give "4".
            tableMeasurements.addMetaData("AddtionalPreWeighingRows", (RepAbaTestSettings.NumberOfPretestsRequested * 2).ToString());
            foreach (var measurement in RepeatTestResult.ReadOnlyTestMeasurements)
            {
                ExternalRepeatabilityCombinedTestMeasurement repAbaMeasurement = (ExternalRepeatabilityCombinedTestMeasurement)measurement;

                // The test-load column shows the A reading if one exists, and otherwise the B
                // reading, so each row carries a single loaded value.
                TableBuilder.addDataRowToTable((Table)tableMeasurements, "@@",
                    measurement.SampleId,
                    repAbaMeasurement.WithoutWeight != null ? FormatWeight(repAbaMeasurement.WithoutWeight.Reading) : string.Empty,
                    repAbaMeasurement.AReading != null ? FormatWeight(repAbaMeasurement.AReading?.Reading) : repAbaMeasurement.BReading != null ? FormatWeight(repAbaMeasurement.BReading?.Reading) : string.Empty,
                    repAbaMeasurement.DifferenceAbsolute != null ? FormatWeight(repAbaMeasurement.DifferenceAbsolute) : string.Empty,
                    repAbaMeasurement.Difference != null ? FormatWeight(repAbaMeasurement.Difference) : string.Empty
                )
                    ;
            }
            section.addChild(ref tableMeasurements);

            ICustomerReportItem tableResult = TableBuilder.createTable(ReportItemId.OverAllResult.ToString(), Text.OverallResultsTitle,
               Text.AbsoluteCertificate, Text.AbaCertificate);
            // Each result row puts the absolute figure before the ABA figure, matching the column
            // order given when the table was created.
            TableBuilder.addDataRowToTable((Table)tableResult, "@@", "Std. deviation", FormatWeight(RepCombTestResult.StandardDeviationAbsolute), FormatWeight(RepeatTestResult.StandardDeviation));
            TableBuilder.addDataRowToTable((Table)tableResult, "@@", Text.ManufacturerSpecification, FormatWeight(RepCombTestResult.Tolerance), FormatWeight(RepAbaTestResult.ToleranceAba));
            TableBuilder.addDataRowToTable((Table)tableResult, "@@", Text.SpecificationMet,
              RepCombTestResult.TestResultAbsolute == TestResult.Passed ? Text.Yes : Text.No,
                RepeatTestResult.TestResult == TestResult.Passed ? Text.Yes : Text.No);
            section.addChild(ref tableResult);

            _customerReportFileHandler.AddDataToFile(section);

        }

        /// <summary>
        /// The section header carries the type, the name and the current Result, so it reflects
        /// whatever outcome the run has reached by the time it is called.
        /// </summary>
        private Section CreateReportSection()
        {
            return new Section(TestType, TestName, Result.ToString());
        }

        /// <summary>
        /// On cancellation, only an empty section with the header is written to the customer
        /// report, so the cancelled run still appears there.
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
        /// The base reset runs first, and then both outcomes are cleared to Undetermined so that
        /// listeners see a fresh run.
        /// </summary>
        protected override void PreResetInternal()
        {
            base.PreResetInternal();
          
            TestResultAbs = TestResult.Undetermined;
            TestResultAba = TestResult.Undetermined;
        }
    }
}
