/*
 * Runs the mass comparator linearity differential test as a state machine whose phase comes from
 * the finished-measurement count modulo 3: 0 takes a preload reading, 1 a test weight load, and 2
 * the unload, which stores a preload again and sets the weight range. Each phase moves from a load
 * state to a takeover request, then a timed takeover driven by a stabilization timer, then a
 * stability state that records the sample. When the timer reports IsFinished, it sets the same
 * TakeWeight request a user can send. A lost valid weight parks the machine until the error
 * clears. Results go into the formatted record and, when a report file handler was given, into a
 * customer report section.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style;
using ReportHelper = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using Section = PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems.Section;
using Table = PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems.Table;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC
{
    /// <summary>
    /// Core functionality of the MC Linearity Differential test.
    /// </summary>
    public abstract class McLinearityDifferentialBaseTestActivity : LinearityDifferentialBaseTestActivity
    {
        /// <summary>
        /// Starts from the balance info and may be updated by a balance query on activation; while
        /// false, the base class is asked to read the cell temperature.
        /// </summary>
        private bool _isApprovedModel;
        /// <summary>
        /// Counts down the stabilization time in the timed takeover states; changes to its Counter
        /// and IsFinished are observed from activation onward.
        /// </summary>
        private readonly StabilizationTimer _stabilizationTimer = new StabilizationTimer();
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        /// <summary>
        /// True only when a report file handler was passed; every later handler call is guarded by
        /// it.
        /// </summary>
        private readonly bool _needsCustomerReportEntry;
        private readonly IBalanceInfo _balanceInfo;
        /// <summary>
        /// The takeover or timed takeover state that was active when the weight became invalid; it
        /// is restored once the error clears.
        /// </summary>
        private LinearityTestState _currentStateDuringOverload;

        public override string Name => Text.LinearityDifferentialTestTitle;

        /// <summary>
        /// Created on first access; the casts in this class require LTestResult to be a
        /// McLinearityDifferentialTestResult.
        /// </summary>
        public override ILinearityTestResult LinTestResult => LTestResult ?? (LTestResult = new McLinearityDifferentialTestResult());
        /// <summary>
        /// Cell temperature is requested only for models not known to be approved.
        /// </summary>
        protected override bool GetCellTemperature => !_isApprovedModel;
        public override Weight PreloadStepWeight => ((McLinearityDifferentialTestResult)LinTestResult).PreloadStepWeight;
        protected override LinearityBaseTestSettings Testsettings => _testSettings ?? (_testSettings = new McLinearityDifferentialTestSettings());

        /// <summary>
        /// Remaining stabilization count; its changes are announced by re-raising State.
        /// </summary>
        public int StabilizationTimeCounter => _stabilizationTimer.Counter;

        /// <summary>
        /// Initializes an instance of the activity.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="balance">The balance.</param>
        /// <param name="balanceModeManager">The balance mode manager.</param>
        /// <param name="core">The core.</param>
        /// <param name="weightProvider">The weight provider.</param>
        /// <param name="testSpecificationProvider">The test specification provider.</param>
        /// <param name="balanceInfo">Provices information about a balance model</param>
        /// <param name="customerReportFileHandler">Required to create a report entry for the customer report</param>
        public McLinearityDifferentialBaseTestActivity(PRIRONOR.Calralio.Record.IRecordService recordService, IBalance balance,
            IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider, IBalanceInfo balanceInfo, ICustomerReportFileHandler customerReportFileHandler = null)
            : base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
        {
            // The balance info is required because activation reads IsApprovedModel from it, while
            // the report handler may be null.
            if (balanceInfo == null)
            {
                throw new ArgumentNullException(nameof(balanceInfo));
            }

            _balanceInfo = balanceInfo;
            // Report output is enabled exactly when a handler exists.
            _needsCustomerReportEntry = customerReportFileHandler != null;
            _customerReportFileHandler = customerReportFileHandler;
            // Sets the certificate type on the handler before any entry is written to it.
            _customerReportFileHandler?.SetActTypeOfCustomerReport(TypeOfReport.MassComparatorCertificate);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // A model that the stored info already marks as approved skips the balance query.
            _isApprovedModel = _balanceInfo.IsApprovedModel;

            if (!_isApprovedModel)
            {
                try
                {
                    // Only a model that is not yet known to be approved asks the balance, which
                    // may fail while the instrument is busy.
                    _isApprovedModel = await Balance.IsApprovedModel(cancellationToken);
                }
                catch (ConnectorException)
                {
                    // A connector failure does not throw; the test is marked busy and finished,
                    // but activation still continues below.
                    ErrorState = ErrorState.InstrumentBusy;
                    State = LinearityTestState.Finished;
                }
                catch (Exception exception)
                {
                    // Any other failure aborts activation with the busy instruction text and keeps
                    // the original as the inner exception.
                    throw new Exception(Text.InstrumentBusyInstruction, exception);
                }
            }

            // Subscribed before base activation, so timer ticks and expiry reach the state
            // machine; Finish cleans the timer up.
            _stabilizationTimer.PropertyChanged += StabilizationTimer_PropertyChanged;
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override void AppendMeasurementTable(FormattedResult result)
        {
            // Eight header keys, in the same order as the eight values of each row.
            result.AppendTableHeader(new TableHeaderMcLinDiff
            {
                Keys = new[]
                {
                    "Balance:Nr",
                    "Balance:PreloadStep",
                    "Balance:Preloadreading",
                    "Balance:Testweightreading",
                    "Balance:Difference",
                    "Balance:Deviation",
                    "Balance:Timestamp",
                    "Balance:CellTemperature"
                }
            });

            foreach (var measurement in LinTestResult.TestMeasurements)
            {
                // Every measurement is cast, so the result must contain only differential
                // measurements.
                var measurementDif = (McLinearityDifferentialTestMeasurement)measurement;

                // Missing weights become empty cells, and a missing timestamp shows the NA text. A
                // missing temperature writes the literal key text, a temperature flagged NA writes
                // the NA resource, and otherwise it is written with two decimals, e.g. 21.5
                // becomes 21.50°C.
                result.AppendTableRow(new TableRowMcLinDiff
                {
                    Values = new[]
                    {
                        measurement.Number.ToString(),
                        measurementDif.PreLoadStepWeight != null ? FormatWeight(measurementDif.PreLoadStepWeight) : string.Empty,
                        measurementDif.PreLoadWeight != null ? FormatWeight(measurementDif.PreLoadWeight) : string.Empty,
                        measurementDif.TestWeight != null ? FormatWeight(measurementDif.TestWeight) : string.Empty,
                        measurementDif.Difference != null ? FormatWeight(measurementDif.Difference) : string.Empty,
                        measurementDif.DeviationAbs != null ? FormatWeight(measurementDif.DeviationAbs) : string.Empty,
                        measurement.Timestamp != null ? measurement.Timestamp.HasValue ? measurement.Timestamp.ToString() : null : Text.NA,
                        measurementDif.Temperature != null
                            ? measurementDif.IsTemperatureNa ? Text.ResourceManager.GetString("NA") : string.Format("{0:#.00}°C", measurementDif.Temperature)
                            : "Balance:NA"
                    }
                });
            }
        }

        protected override void AppendAdditionalSettings(FormattedResult result)
        {
            result.AppendParameter(new Parameter
            {
                Key = "Balance:StabilizationTime",
                Value = ((McLinearityDifferentialTestSettings)Settings).StabilizationTime + " " + Text.SecondUnit
            });
        }

        public override bool CanUndo()
        {
            // Undo needs at least one finished measurement to roll back.
            return LTestResult.CountMeasurementFinished() > 0;
        }

        public override void Finish()
        {
            // The timer is cleaned up before the base finish runs.
            _stabilizationTimer.Cleanup();
            base.Finish();
        }

        protected override LinearityTestState GetNextLoadState()
        {
            // With no finished measurement the test starts on the empty pan; after that, the count
            // modulo 3 picks the phase, e.g. 4 finished gives 1 (test weight load), 5 gives the
            // unload and 6 the next preload.
            var nextState = LinearityTestState.AwaitingPanEmptyConfirmation;

            if (LTestResult.CountMeasurementFinished() > 0)
            {
                switch (LTestResult.CountMeasurementFinished() % 3)
                {
                    case 0:
                        nextState = LinearityTestState.AwaitingPreload;
                        break;
                    case 1:
                        nextState = LinearityTestState.AwaitingTestWeightLoad;
                        break;
                    case 2:
                        nextState = LinearityTestState.AwaitingTestWeightUnload;
                        break;
                }
            }

            return nextState;
        }

        protected override LinearityTestState GetNextAwaitWeightTakeOverState()
        {
            // Uses the same count rule as GetNextLoadState, mapped to the untimed takeover request
            // of each phase.
            var nextState = LinearityTestState.AwaitingEmptyTakeoverRequest;

            if (LTestResult.CountMeasurementFinished() > 0)
            {
                switch (LTestResult.CountMeasurementFinished() % 3)
                {
                    case 0:
                        nextState = LinearityTestState.AwaitingPreloadWeightTakeoverRequest;
                        break;
                    case 1:
                        nextState = LinearityTestState.AwaitingTestWeightTakeoverRequest;
                        break;
                    case 2:
                        nextState = LinearityTestState.AwaitingTestWeightUnloadTakeoverRequest;
                        break;
                }
            }

            return nextState;
        }

        private LinearityTestState GetNextAwaitWeightTakeOverTimedState()
        {
            // Timed counterpart of the takeover mapping, entered once a TakeWeight request has
            // started the stabilization timer.
            var nextState = LinearityTestState.AwaitingEmptyTakeoverRequestTimed;

            if (LTestResult.CountMeasurementFinished() > 0)
            {
                switch (LTestResult.CountMeasurementFinished() % 3)
                {
                    case 0:
                        nextState = LinearityTestState.AwaitingPreloadWeightTakeoverRequestTimed;
                        break;
                    case 1:
                        nextState = LinearityTestState.AwaitingTestWeightLoadTakeoverRequestTimed;
                        break;
                    case 2:
                        nextState = LinearityTestState.AwaitingTestWeightUnloadTakeoverRequestTimed;
                        break;
                }
            }

            return nextState;
        }

        protected override LinearityTestState GetNextAwaitingLoadStability()
        {
            // Stability states for the same phases; the next state-machine pass in one of them
            // records the sample.
            var nextState = LinearityTestState.AwaitingEmptyStability;

            if (LTestResult.CountMeasurementFinished() > 0)
            {
                switch (LTestResult.CountMeasurementFinished() % 3)
                {
                    case 0:
                        nextState = LinearityTestState.AwaitingPreloadStability;
                        break;
                    case 1:
                        nextState = LinearityTestState.AwaitingTestWeightLoadStability;
                        break;
                    case 2:
                        nextState = LinearityTestState.AwaitingTestWeightUnloadStability;
                        break;
                }
            }

            return nextState;
        }

        public override void TakeWeight()
        {
            // Only sets a request flag; the state machine acts on it the next time it passes
            // through a takeover state.
            AsyncReq = AsyncRequest.TakeWeight;
        }

        private void StabilizationTimer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(StabilizationTimer.Counter):
                    // Each counter tick re-raises State, so anything observing State also sees the
                    // remaining stabilization time.
                    RaisePropertyChanged(nameof(State));
                    break;
                case nameof(StabilizationTimer.IsFinished):
                    // Timer expiry behaves like a user TakeWeight and moves a timed takeover state
                    // to its stability state.
                    TakeWeight();
                    break;
            }
        }

        protected void RecordWeight(IWeightSample weightSample, decimal? temperature = null)
        {
            // The cast requires the result created by LinTestResult.
            var res = (McLinearityDifferentialTestResult)LTestResult;

            // The phase is read before the sample is stored: 0 stores the preload reading, 1 the
            // test weight reading, and 2 the reading after unloading, which is stored as a preload
            // and closes the step by setting the weight range.
            switch (LTestResult.CountMeasurementFinished() % 3)
            {
                case 0:
                    res.SetPreloadWeightSample(weightSample, temperature);
                    break;
                case 1:
                    res.SetTestWeightSample(weightSample, temperature);
                    break;
                case 2:
                    res.SetPreloadWeightSample(weightSample, temperature);
                    LTestResult.SetWeightRange();
                    break;
            }
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Base initialization runs first; the specification is then fetched, and the defaults
            // are reset only after it has been assigned.
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                Testsettings.Specification = await TestSpecificationProvider.GetMcLinearityDifferentialSpecification(cancellationToken);
                Testsettings.ResetToDefaults();
            }
            catch (UnsupportedUnitException ex)
            {
                // A unit from the specification that cannot be handled is rethrown as an invalid
                // operation with a user-facing message.
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, ex);
            }

            // The result takes its display unit and deviation decimals from the loaded
            // specification, and uses the configured test weight as its weight range.
            LinTestResult.DisplayUnit = Testsettings.Specification.Unit;
            LinTestResult.SetDeviationDecimal(Testsettings.Specification.D1, Testsettings.Specification.D2);
            LinTestResult.WeightRange = Settings.TestWeight;
        }

        protected override Task RunStateMachineSupplementaryTask(LinearityTestState state, IWeightSample currentWeightSample, decimal? temperature,
            bool isInTargetLoadRange, AsyncRequest asyncRequest, CancellationToken cancellationToken)
        {
            switch (state)
            {
                case LinearityTestState.Zeroing:
                    // Zeroing starts the timer and goes straight to the timed empty takeover, so
                    // the empty reading is taken automatically when the timer expires.
                    _stabilizationTimer.Initialize(((McLinearityDifferentialTestSettings)Settings).StabilizationTime);
                    State = LinearityTestState.AwaitingEmptyTakeoverRequestTimed;
                    break;
                case LinearityTestState.AwaitingTestWeightLoad:
                case LinearityTestState.AwaitingPreload:
                case LinearityTestState.AwaitingPanEmpty:
                case LinearityTestState.AwaitingTestWeightUnload:
                    // Load states advance only once the reading lies inside the target range
                    // derived from GetTargetWeight.
                    if (isInTargetLoadRange)
                    {
                        State = GetNextAwaitWeightTakeOverState();
                    }
                    break;
                case LinearityTestState.AwaitingTestWeightTakeoverRequest:
                case LinearityTestState.AwaitingPreloadWeightTakeoverRequest:
                case LinearityTestState.AwaitingTestWeightUnloadTakeoverRequest:
                case LinearityTestState.AwaitingEmptyTakeoverRequest:
                    // An invalid weight takes priority: the timer stops and the current state is
                    // saved for the return path.
                    if (ErrorState == ErrorState.NoValidWeight)
                    {
                        _stabilizationTimer.Stop();
                        _currentStateDuringOverload = State;
                        State = LinearityTestState.AwaitingTestWeightTakeoverRequestNoValidWeight;
                    }
                    else if (!isInTargetLoadRange)
                    {
                        // Leaving the target range stops the timer and sends the user back to the
                        // load state of the same phase.
                        _stabilizationTimer.Stop();
                        State = GetNextLoadState();
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        // A TakeWeight request restarts the timer and enters the timed state
                        // instead of recording at once.
                        _stabilizationTimer.Initialize(((McLinearityDifferentialTestSettings)Settings).StabilizationTime);
                        State = GetNextAwaitWeightTakeOverTimedState();
                    }

                    break;

                case LinearityTestState.AwaitingEmptyTakeoverRequestTimed:
                case LinearityTestState.AwaitingTestWeightLoadTakeoverRequestTimed:
                case LinearityTestState.AwaitingPreloadWeightTakeoverRequestTimed:
                case LinearityTestState.AwaitingTestWeightUnloadTakeoverRequestTimed:
                    // Same checks as the untimed takeovers, but here a TakeWeight, from the user
                    // or from timer expiry, proceeds to the stability state.
                    if (ErrorState == ErrorState.NoValidWeight)
                    {
                        _stabilizationTimer.Stop();
                        _currentStateDuringOverload = State;
                        State = LinearityTestState.AwaitingTestWeightTakeoverRequestNoValidWeight;
                    }
                    else if (!isInTargetLoadRange)
                    {
                        _stabilizationTimer.Stop();
                        // Leaving the range during the countdown cancels it and returns to the
                        // load state.
                        State = GetNextLoadState();
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        State = GetNextAwaitingLoadStability();
                    }
                    break;
                case LinearityTestState.AwaitingPreloadStability:
                case LinearityTestState.AwaitingTestWeightLoadStability:
                case LinearityTestState.AwaitingTestWeightUnloadStability:
                case LinearityTestState.AwaitingEmptyStability:
                    // The timer is ended and the sample stored under the current phase; the result
                    // then decides between ReadyToFinish and the next load state.
                    _stabilizationTimer.End();
                    RecordWeight(currentWeightSample, temperature);

                    // On completion the executor result comes from the test result before the
                    // state changes.
                    if (LTestResult.IsMeasurementFinished())
                    {
                        Result = GetExecutorResult(LTestResult.TestResult);
                        State = LinearityTestState.ReadyToFinish;
                    }
                    else
                    {
                        State = GetNextLoadState();
                    }
                    break;
                case LinearityTestState.AwaitingTestWeightTakeoverRequestNoValidWeight:
                    if (ErrorState == ErrorState.NoError)
                    {
                        // Once the error clears, the timer is restarted only when its counter is
                        // above zero, so an interrupted countdown starts over with the full
                        // stabilization time.
                        if (_stabilizationTimer.Counter > 0)
                        {
                            _stabilizationTimer.Initialize(((McLinearityDifferentialTestSettings)Settings).StabilizationTime);
                        }
                        // Returns to the takeover state saved when the weight became invalid.
                        State = _currentStateDuringOverload;
                    }
                    break;
            }

            return Task.FromResult(0);
        }

        protected override Task UndoTask(CancellationToken cancellationToken)
        {
            // After undoing, the executor result is reset and the load state is recomputed from
            // the count left by the undo.
            LTestResult.Undo();
            Result = ExecutorResult.Undefined;
            State = GetNextLoadState();
            return Task.FromResult(0);
        }

        protected override Weight GetTargetWeight()
        {
            // If the preload step weight getter or the cast throws, the target falls back to zero.
            Weight preloadStepWeight;
            try
            {
                preloadStepWeight = ((McLinearityDifferentialTestResult)LTestResult).PreloadStepWeight;
            }
            catch
            {
                preloadStepWeight = Weight.Zero;
            }

            // Only the test weight load phase adds the weight range: with a preload step of 100 g
            // and a range of 50 g, count 4 targets 150 g while counts 3 and 5 target 100 g.
            var loadStepWeight = LTestResult.CountMeasurementFinished() % 3 == 1 ? LTestResult.WeightRange : Weight.Zero;

            return preloadStepWeight + loadStepWeight;
        }

        protected override async Task CreateRecord(CancellationToken cancellationToken)
        {
            // The base record is written first; errors from the report entry are swallowed so they
            // cannot fail record creation.
            await base.CreateRecord(cancellationToken);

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

        private void CreateCustomerReportEntry()
        {
            var sct = CreateReportSection();

            var paramTableRoot = ReportHelper.TableBuilder.createTable(ReportItemId.TestSetting.ToString(), Text.TestSettingsTitle, Text.Values);

            ReportHelper.TableBuilder.addDataRowToTable((Table)paramTableRoot, "", Text.Testload, FormatWeight(Settings.TestWeight));
            ReportHelper.TableBuilder.addDataRowToTable((Table)paramTableRoot, "", Text.StabilizationTime,
                ((McLinearityDifferentialTestSettings)Settings).StabilizationTime + " " + Text.SecondUnit);

            sct.addChild(ref paramTableRoot);

            var measTableRoot = ReportHelper.TableBuilder.createTable(ReportItemId.Measurements.ToString(), Text.Measurements,
                    Text.Values, Text.Values, Text.Values, Text.Values);
            // Preload numbering starts at 1 and is evaluated only for rows without a test weight;
            // a row with a deviation uses the current number and then advances it.
            int preloadStepNumber = 1;
            foreach (McLinearityDifferentialTestMeasurement measurement in LinTestResult.TestMeasurements)
            {
                // Rows with a test weight are labelled as load, and all others get the numbered
                // preload label; weight cells stay empty when a value is missing.
                ReportHelper.TableBuilder.addDataRowToTable((Table)measTableRoot,
                    "", measurement.TestWeight != null ? Text.Load : string.Format(Text.PreloadNumber, measurement.DeviationAbs != null
                        ? preloadStepNumber++
                        : preloadStepNumber), measurement.PreLoadStepWeight != null ? FormatWeight(measurement.PreLoadStepWeight) : string.Empty,
                    measurement.PreLoadWeight != null ? FormatWeight(measurement.PreLoadWeight) : string.Empty,
                    measurement.TestWeight != null ? FormatWeight(measurement.TestWeight) : string.Empty,
                    measurement.DeviationAbs != null ? FormatWeight(measurement.DeviationAbs) : string.Empty);
            }

            sct.addChild(ref measTableRoot);

            // The results table compares the linearity deviation with the manufacturer tolerance
            // and answers yes only for a passed test.
            var resTableRoot = ReportHelper.TableBuilder.createTable(ReportItemId.Results.ToString(), Text.OverallResultsTitle, Text.Values);
            ReportHelper.TableBuilder.addDataRowToTable((Table)resTableRoot, "", Text.LinearityDeviation, FormatWeight(LinTestResult.LinearityDeviation));
            ReportHelper.TableBuilder.addDataRowToTable((Table)resTableRoot, "", Text.ManufacturerSpecification, FormatWeight(LinTestResult.LinearityTolerance));
            ReportHelper.TableBuilder.addDataRowToTable((Table)resTableRoot, "", Text.SpecificationMet,
                LinTestResult.TestResult == TestResult.Passed ? Text.Yes : Text.No);

            sct.addChild(ref resTableRoot);

            // The finished section with its three tables is passed to the handler in one call.
            _customerReportFileHandler.AddDataToFile(sct);
        }

        protected override Task OnCancelAsync()
        {
            if (_needsCustomerReportEntry)
            {
                // On cancel, a bare section carrying the current result is added without any
                // tables.
                var sectionToDelete = CreateReportSection();
                _customerReportFileHandler.AddDataToFile(sectionToDelete);
            }
            return Task.FromResult(0);
        }

        private Section CreateReportSection()
        {
            // Section id, certificate title and the current Result text, shared by the report
            // entry and the cancel path.
            return new Section(MassComparatorTest.McLinearityDifferential.ToString(),  Text.LinearityDifferentialMcCertificate, Result.ToString());
        }
    }
}
