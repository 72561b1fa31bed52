/*
 * Runs a repeatability test that repeatedly loads and unloads an external test weight, polled as a
 * state machine. Each RunStateMachine pass takes and clears the pending user request, reads the
 * current weight and, for non-approved models, the load cell temperature, and sets ErrorState from
 * that sample. The switch on State then moves one step along the cycle: settings, empty pan,
 * zeroing, stable zero, underload, load, takeover and measurement. That cycle repeats until
 * RepAbaTestResult reports all measurements done. RepeatTestSettings creates its settings object
 * lazily and stores it, so every later read returns that stored instance.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window
{
    /// <summary>
    /// Repeatability test with external weights.
    /// </summary>
    public abstract class
        WindowExternalRepeatabilityAbaBaseTestActivity : ExternalRepeatabilityAbaBaseTestActivity
    {
        public override string Name => Properties.Text.RepeatabilityABAWindowMcExtTestTitle;
        /// <summary>
        /// On first read, when ActivityTestSettings is null, a
        /// WindowExternalRepeatabilityAbaTestSettings is created and stored. Its TestWeight setter
        /// rejects values outside 15 % of the reference weight to Capacity1.
        /// </summary>
        public override RepeatabilityBaseSettings RepeatTestSettings =>
            ActivityTestSettings ?? (ActivityTestSettings = new WindowExternalRepeatabilityAbaTestSettings());

        /// <summary>
        /// The enum member name becomes the test type string.
        /// </summary>
        protected override string TestType => MassComparatorTest.McExternalRepeatabilityWindow.ToString();
        protected override string TestName => Properties.Text.RepeatabilityABAWindowMc;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="balance">Balance</param>
        public WindowExternalRepeatabilityAbaBaseTestActivity(IRecordService recordService, IBalance balance,
            IBalanceModeManager balanceModeManager, IBalanceInfo balanceInfo, ICore core, IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider, ICustomerReportFileHandler customerReportFileHandler = null, bool? isMandatoryTest = null)
            : base(recordService, balance, balanceModeManager, balanceInfo, core, weightProvider,
                testSpecificationProvider,
                customerReportFileHandler, isMandatoryTest)
        {
        }

        /// <inheritdoc/>
        protected override void AddAutoStartSelectionForRecord(FormattedResult formattedResult)
        {
        }

        /// <inheritdoc/>
        protected override bool IsWeightUnloaded(IWeightSample currentWeightSample)
        {
            // A null sample counts as not unloaded, so states waiting for unload keep waiting.
            return currentWeightSample != null &&
                   currentWeightSample.LoadRange == LoadRange.Underload;
        }

        /// <inheritdoc/>
        protected override bool IsWeightInLoadRange(IWeightSample currentWeightSample)
        {
            // A null sample counts as not loaded. RunStateMachine calls this only after ErrorState
            // was set to NoError.
            return currentWeightSample != null &&
                   currentWeightSample.LoadRange == LoadRange.WeighingRange;
        }

        /// <inheritdoc/>
        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // The request is cleared before the switch, so a request the current state does not
            // check is dropped, not kept for a later pass.
            var asyncRequest = AsyncReq;
            AsyncReq = AsyncRequest.None;

            // Undo is handled first, so the rest of this pass runs against whatever State the undo
            // leaves.
            if (asyncRequest == AsyncRequest.Undo)
            {
                RunStateMachine_Undo();
            }

            IWeightSample currentWeightSample = null;
            var isInZeroRange = false;
            var isInLoadRange = false;
            decimal? currentWeightTemperature = null;

            // No weight is read once ReadyToFinish is reached, and currentWeightSample stays null.
            // That state only checks for the Finish request.
            if (State != RepeatabilityState.ReadyToFinish)
            {
                currentWeightSample = await WeightProvider.GetCurrentWeight(cancellationToken);
                
                // Temperature is read only for non-approved models. If the read throws
                // NullReferenceException, currentWeightTemperature stays null and is passed on as
                // null.
                if (!IsApprovedModel)
                {
                    try
                    {
                        var temp = await Balance.GetLoadCellTemperature(cancellationToken);
                        currentWeightTemperature = temp;
                    }
                    catch (System.NullReferenceException)
                    { }
                }

                // A display unit of None skips the unit check. Any other unit must match the
                // configured measurement unit.
                if (currentWeightSample.DisplayUnit != Unit.None &&
                    currentWeightSample.DisplayUnit != RepeatTestSettings.MeasurementUnit)
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                }
                else if (currentWeightSample.Reading == null ||
                         currentWeightSample.LoadRange != LoadRange.WeighingRange)
                {
                    // This covers a missing reading and any load range other than WeighingRange,
                    // including Underload, so an empty or underloaded pan also shows
                    // NoValidWeight.
                    ErrorState = ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = ErrorState.NoError;

                    if (currentWeightSample.Reading != null)
                    {
                        // Zero and one tenth of the test weight are passed to IsInRange as the
                        // zero window. For a 200 g test weight that is 20 g.
                        isInZeroRange = currentWeightSample.Reading.IsInRange(Weight.Zero,
                            new Weight(RepeatTestSettings.TestWeight.Gram * 0.1m));
                        isInLoadRange = IsWeightInLoadRange(currentWeightSample);
                    }
                }
            }

            switch (State)
            {
                case RepeatabilityState.SettingsConfirmed:
                    // user confirmed test settings
                    if (asyncRequest == AsyncRequest.ConfirmSettings)
                    {
                        // The result is reset with the requested pretest and test counts before
                        // the balance mode switch and the status record start. Only then does the
                        // pan-empty prompt appear.
                        RepAbaTestResult.Reset(RepeatTestSettings.TestWeight, RepAbaTestSettings.ToleranceAba,
                            RepeatTestSettings.MeasurementUnit, RepAbaTestSettings.NumberOfPretestsRequested,
                            RepAbaTestSettings.NumberOfTestsRequested);
                        await SwitchBalanceMode(cancellationToken);
                        await StartStatusRecord(cancellationToken);
                        State = RepeatabilityState.AwaitingPanEmptyConfirmation;
                    }

                    break;

                case RepeatabilityState.AwaitingPanEmptyConfirmation:
                    if (asyncRequest == AsyncRequest.ConfirmPanEmpty)
                    {
                        try
                        {
                            // A separate token source lets zeroing be cancelled on its own. It is
                            // also linked to the outer token through the registration below, and
                            // both are disposed when zeroing ends or fails.
                            using (SubTaskCancellationToken = new CancellationTokenSource())
                            {
                                // State is set to Zeroing before the await, so anything reading
                                // State during zeroing sees Zeroing.
                                State = RepeatabilityState.Zeroing;
                                using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                                {
                                    await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                                    State = RepeatabilityState.AwaitingEmptyStability;
                                    // Advancing the measurement here, once zeroing succeeds,
                                    // readies the result for the first load.
                                    RepAbaTestResult.SetNextMeasurement();
                                }
                            }
                        }
                        catch (Connector.ConnectorException)
                        {
                            Result = ExecutorResult.Aborted;
                            State = RepeatabilityState.ReadyToFinish;

                            // Connector failures end the test as aborted and are rethrown to the
                            // caller. Timeouts and cancellation end the test without rethrowing.
                            throw;
                        }
                        catch (System.TimeoutException)
                        {
                            Result = ExecutorResult.Aborted;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                        catch (System.OperationCanceledException)
                        {
                            Result = ExecutorResult.Cancelled;
                            State = RepeatabilityState.ReadyToFinish;
                        }
                    }

                    break;

                case RepeatabilityState.AwaitingEmptyStability:
                    // go further as soon as balance says so
                    if (isInZeroRange
                        && currentWeightSample.IsStable)
                    {
                        State = RepeatabilityState.AwaitingAfterZeroRemoveWeight;
                    }

                    break;

                case RepeatabilityState.AwaitingAfterZeroRemoveWeight:
                    // The next step needs the balance to report Underload, not merely the zero
                    // window.
                    if (IsWeightUnloaded(currentWeightSample))
                    {
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                    }

                    break;
                    
                case RepeatabilityState.AwaitingTestWeightLoad:
                    // go further as soon as balance says so
                    if (isInLoadRange)
                    {
                        // In auto-start mode the stabilization timer starts as soon as the weight
                        // is in range. In manual mode the state waits for a TakeWeight request
                        // first.
                        if (RepAbaTestSettings.AutoStartSelection == EAutoStart.Active)
                        {
                            StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime, 1000);
                            State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                        }
                        else
                        {
                            State = RepeatabilityState.AwaitingTestWeightTakeoverRequest2;
                        }
                    }

                    break;

                case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
                    // NoValidWeight is checked before the load-range test. isInLoadRange is also
                    // false in that case, so reversing the order would send the test back to
                    // loading instead of to the recovery state.
                    if (ErrorState == ErrorState.NoValidWeight)
                    {
                        StabilizationTimer.Stop();
                        State = RepeatabilityState.AwaitingTestWeightTakeoverRequestNoValidWeight;
                    }
                    else if (!isInLoadRange)
                    {
                        StabilizationTimer.Stop();
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        State = RepeatabilityState.TakingMeasurement;
                    }

                    break;

                case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
                    if (!isInLoadRange)
                    {
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        // The first TakeWeight in manual mode only starts the timer and moves to
                        // the takeover state. A further TakeWeight there leads to the measurement.
                        StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime, 1000);
                        State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                    }

                    break;

                case RepeatabilityState.TakingMeasurement:
                    StabilizationTimer.End();
                    // The sample and temperature recorded are the ones read at the start of this
                    // pass, not those from the pass that received TakeWeight.
                    RepAbaTestResult.SetMeasurement(currentWeightSample, currentWeightTemperature);

                    // An audible beep at 1000 Hz for 500 ms signals that the measurement was
                    // taken.
                    System.Console.Beep(1000, 500);

                    // Example: with 2 pretests and 10 tests requested, this presumably stays on
                    // AwaitingTestWeightUnload until RepAbaTestResult reports the last
                    // measurement.
                    State = RepAbaTestResult.IsMeasurementFinished()
                        ? RepeatabilityState.ReadyToFinish
                        : RepeatabilityState.AwaitingTestWeightUnload;

                    if (State == RepeatabilityState.ReadyToFinish)
                    {
                        // Any TestResult value not listed here leaves Result unchanged.
                        switch (RepeatTestResult.TestResult)
                        {
                            case TestResult.Passed:
                                Result = ExecutorResult.Passed;
                                break;
                            case TestResult.Failed:
                                Result = ExecutorResult.Failed;
                                break;
                            // For backwards compatibility with old versions
                            case TestResult.InTolerance:
                                Result = ExecutorResult.Passed;
                                break;
                            case TestResult.OutOfTolerance:
                                Result = ExecutorResult.Failed;
                                break;
                        }
                    }

                    break;

                case RepeatabilityState.AwaitingTestWeightUnload:
                    // After each unload the result advances to the next measurement and the load
                    // step starts again.
                    if (IsWeightUnloaded(currentWeightSample))
                    {
                        State = RepeatabilityState.AwaitingTestWeightLoad;
                        RepAbaTestResult.SetNextMeasurement();
                    }

                    break;

                case RepeatabilityState.AwaitingTestWeightTakeoverRequestNoValidWeight:
                    if (ErrorState == ErrorState.NoError)
                    {
                        // When the weight becomes valid again, a counter above zero restarts the
                        // stabilization period from the start. At zero the timer is left as it is.
                        if (StabilizationTimer.Counter > 0)
                        {
                            StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime, 1000);
                        }

                        State = RepeatabilityState.AwaitingTestWeightTakeoverRequest;
                    }

                    break;

                case RepeatabilityState.ReadyToFinish:
                    // Finished is reached only through an explicit Finish request after the result
                    // is set.
                    if (asyncRequest == AsyncRequest.Finish)
                    {
                        State = RepeatabilityState.Finished;
                    }

                    break;
            }
        }
    }
}
