/*
 * Runs an absolute linearity test as a state machine that is driven by repeated calls. Each
 * RunStateMachine pass takes one pending async request, reads the current weight, checks its unit
 * and range, and then advances the test state. The test moves from settings confirmation (which
 * resets the result, switches to user mode and initializes the record) to zeroing and capturing a
 * stable empty-pan sample. It then alternates loaded and empty steps until the result reports that
 * all measurements are finished, and maps the test result onto Result. A Finish request writes the
 * record, and AppendMeasurementTable renders the measurements as a five-column table.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute
{
  public class LinearityAbsoluteBaseTestActivity : LinearityBaseTestActivity
  {
    public override string Name => Text.LinearityAbsoluteTestTitle;

    /// <summary>
    /// Creates the absolute result object on first read and stores it in LTestResult, so later
    /// reads return the same instance.
    /// </summary>
    public override ILinearityTestResult LinTestResult => LTestResult ?? (LTestResult = new LinearityAbsoluteTestResult());

    /// <summary>
    /// This is the same WeightRange that RunStateMachine uses as the centre of the load window.
    /// </summary>
    public Weight TestWeightStepLoad => LinTestResult.WeightRange;

    public LinearityAbsoluteBaseTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, ICore core,
      IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider) : 
      base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
    {
    }

    protected override async Task RunStateMachine(CancellationToken cancellationToken)
    {
      // The request is read and cleared before anything else, so each request is acted on in at
      // most one pass; a request the current state does not use is dropped.
      var req = AsyncReq;
      AsyncReq = AsyncRequest.None;

      // Undo removes a step and clears Result. It returns to AwaitingTestWeightLoad when no
      // measurement is finished, otherwise to AwaitingEmptyTakeoverRequest, and the rest of this
      // pass runs with that new state.
      if (req == AsyncRequest.Undo)
      {
        LTestResult.Undo();
        Result = ExecutorResult.None;
        State = LTestResult.CountMeasurementFinished() == 0 ? LinearityTestState.AwaitingTestWeightLoad : LinearityTestState.AwaitingEmptyTakeoverRequest;
      }

      var currentWeightSample = await GetCurrentWeight(cancellationToken);
      var isInZeroRange = false;
      var isInLoadRange = false;

      // This first switch only sets ErrorState and the zero/load flags; ReadyToFinish and
      // SettingsConfirmed skip the checks, so both flags stay false there.
      switch (State)
      {
        case LinearityTestState.ReadyToFinish:
        case LinearityTestState.SettingsConfirmed:
          // UI transition
          break;
        default:
          // Check, if balance delivered known unit
          if ((currentWeightSample.DisplayUnit != Unit.None) && (currentWeightSample.DisplayUnit != Testsettings.MeasurementUnit))
          {
            ErrorState = ErrorState.WrongBalanceUnit;
            break;
          }
          // Check, if weight is unknown or out-of-range
          else if ((currentWeightSample.Reading == null)
              || (currentWeightSample.LoadRange != LoadRange.InRange))
          {
            // In SwitchingMode a missing or out-of-range reading is tolerated, and control falls
            // through to set NoError.
            if (State != LinearityTestState.SwitchingMode)
            {
              ErrorState = ErrorState.NoValidWeight;
              break;
            }
          }
          ErrorState = ErrorState.NoError;
          if ((currentWeightSample.Reading != null) && (LTestResult.WeightRange != null))
          {
            // The window is 40% of the configured test weight and is used around both zero and the
            // load step; for a 200 g test weight, tol is 80 g. If the reading or WeightRange is
            // null, both flags stay false and no state that needs them can advance.
            var tol = new Weight(Settings.TestWeight.Gram * 0.4m);
            isInZeroRange = (currentWeightSample.Reading.IsInRange(Weight.Zero, tol));
            isInLoadRange = (currentWeightSample.Reading.IsInRange(LTestResult.WeightRange, tol));
          }
          break;
      }

      switch (State)
      {
        case LinearityTestState.SettingsConfirmed:
          if (req == AsyncRequest.ConfirmSettings)
          {
            LTestResult.Reset(Settings.MaxCapacity, Settings.TestWeight, Settings.Tolerance, Settings.MeasurementUnit);
            try
            {
              // While switching, the callback sets AwaitingPanEmptyConfirmation once the mode
              // manager is operational and SwitchingMode otherwise. On cancellation the pass stops
              // there without initializing the record.
              await BalanceModeManager.EnsureModeAsync(
                BalanceMode.User,
                state => State = state == BalanceModeManagerState.Operational
                  ? LinearityTestState.AwaitingPanEmptyConfirmation
                  : LinearityTestState.SwitchingMode,
                cancellationToken);
            }
            catch (OperationCanceledException)
            {
              break;
            }
            await InitializeRecord(cancellationToken);
            // The state is set again after record initialization, whatever the callback set last.
            State = LinearityTestState.AwaitingPanEmptyConfirmation;
          }
          break;
        case LinearityTestState.AwaitingPanEmptyConfirmation:
          if (req == AsyncRequest.ConfirmPanEmpty)
          {
            
            try
            {
              // The stored source is cancelled either directly or through the registration on the
              // outer token; both are disposed once zeroing ends.
              using (SubTaskCancellationToken = new CancellationTokenSource())
              using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
              {
                State = LinearityTestState.Zeroing;
                await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                State = LinearityTestState.AwaitingEmptyStability;
              }

            }
            catch (ConnectorException)
            {
              // A connector failure aborts the test and is rethrown to the caller, while timeout
              // and cancellation are absorbed here.
              Result = ExecutorResult.Aborted;
              State = LinearityTestState.ReadyToFinish;
              throw;
            }
            catch (TimeoutException)
            {
              Result = ExecutorResult.Aborted;
              State = LinearityTestState.ReadyToFinish;
            }
            catch (OperationCanceledException)
            {
              Result = ExecutorResult.Canceled;
              State = LinearityTestState.ReadyToFinish;
            }
          }
          break;

        case LinearityTestState.AwaitingEmptyStability:
          // The sample used for the check is not the one stored; a fresh reading is taken and
          // recorded.
          if ((isInZeroRange) && (currentWeightSample.IsStable))
          {
            currentWeightSample = await GetCurrentWeight(cancellationToken);
            LTestResult.SetTestWeightSample(currentWeightSample);
            State = LinearityTestState.AwaitingTestWeightLoad;
          }
          break;

        case LinearityTestState.AwaitingTestWeightLoad:
          if (isInLoadRange)
          {
            State = LinearityTestState.AwaitingTestWeightTakeoverRequest;
          }
          break;

        case LinearityTestState.AwaitingTestWeightTakeoverRequest:
          // If a TakeWeight request arrives in the same pass, the second check runs after this one
          // and overrides the fall-back to AwaitingTestWeightLoad.
          if (!isInLoadRange)
          {
            State = LinearityTestState.AwaitingTestWeightLoad;
          }
          if (req == AsyncRequest.TakeWeight)
          {
            State = LinearityTestState.AwaitingTestWeightLoadStability;
          }
          break;

        case LinearityTestState.AwaitingTestWeightLoadStability:
          if ((isInLoadRange) && (currentWeightSample.IsStable))
          {
            LTestResult.SetTestWeightSample(currentWeightSample);
            // A stable loaded sample ends the test when the result reports all measurements
            // finished; otherwise the pan must be emptied next.
            State = LTestResult.IsMeasurementFinished()
              ? LinearityTestState.ReadyToFinish
              : LinearityTestState.AwaitingEmptyTakeoverRequest;
            if (State == LinearityTestState.ReadyToFinish)
            {
              // InTolerance maps to Passed and OutOfTolerance to Failed; any other TestResult
              // value leaves Result as it was.
              switch (LTestResult.TestResult)
              {
                case TestResult.Passed:
                  Result = ExecutorResult.Passed;
                  break;
                case TestResult.Failed:
                  Result = ExecutorResult.Failed;
                  break;
                case TestResult.InTolerance:
                  Result = ExecutorResult.Passed;
                  break;
                case TestResult.OutOfTolerance:
                  Result = ExecutorResult.Failed;
                  break;
              }
            }
          }
          break;

        case LinearityTestState.AwaitingEmptyTakeoverRequest:
          if (!isInZeroRange)
          {
            // Leaving the zero window goes back to AwaitingEmptyStability, which records a new
            // empty-pan sample once the reading is stable at zero.
            State = LinearityTestState.AwaitingEmptyStability;
          }
          else if (req == AsyncRequest.TakeWeight)
          {
            // A stable pan moves on to the next load step and an unstable one goes back to waiting for
            // stability.
            State = currentWeightSample.IsStable ? LinearityTestState.AwaitingTestWeightLoad : LinearityTestState.AwaitingEmptyStability;
          }
          break;

        case LinearityTestState.ReadyToFinish:
          if (req == AsyncRequest.Finish)
          {
            // The record is only written on an explicit Finish request.
            await CreateRecord(cancellationToken);
            State = LinearityTestState.Finished;
          }
          break;
      }

    }

    protected override void AppendMeasurementTable(FormattedResult result)
    {
      result.AppendTableHeader(new TableHeader3
      {
        Keys = new[]
        {
          "Balance:Nr",
          "Balance:Testload",
          "Balance:Reading",
          "Balance:Deviation",
          "Balance:Timestamp"
        }
      });

      // Each entry is cast to LinearityAbsoluteTestMeasurement by the foreach, so an entry of
      // another type throws InvalidCastException.
      foreach (LinearityAbsoluteTestMeasurement t in LinTestResult.TestMeasurements)
      {
        // A missing timestamp shows Text.NA; otherwise the general date/time pattern "G" of the
        // current culture is used.
        var time = Text.NA;
        if (t.Timestamp != null)
        {
          time = t.Timestamp?.ToString("G");
        }
        result.AppendTableRow(new TableRow3
        {
          Values = new[]
          {
            t.Number.ToString(),
            FormatWeight(t.TestLoadStepWeight),
            FormatWeight(t.TestWeight),
            FormatWeight(t.DeviationAbs),
            time
          }
        });
      }
    }
  }
}
