/*
 * Runs an external-weight repeatability ABA test as a polling state machine. Each call to
 * RunStateMachine does four things in order: it takes and clears the pending operator request,
 * samples the weight (and the load-cell temperature on non-approved models), classifies that
 * sample, and makes at most one state transition. A run goes from zeroing, to the zero range, then
 * remove and load, then stabilization, then measurement and unload, and it repeats until the
 * result reports all measurements done. State, ErrorState, Result, the stabilization timer and the
 * result object carry everything from one call to the next, so the caller must keep invoking the
 * method.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.External.Window
{
  /// <summary>
  /// Aufgaben:
  /// - Person auffordern die externen Testgewichte an den Waegeteller zu tragen
  /// - Tara setzen
  /// - Anzahl der Pretests durchfuehren
  /// - Person auffordern alle Testgewichte nacheinander, an den festgelegten Plaetzen zu platzieren
  /// - Abstand Waegeteller zu Tisch muss kleiner 25cm sein
  /// - Person darf Waage zwischen den Messungen nicht beruehren
  /// - zeitlichen Abstand von min. 1s zwischen den Bewegungen auf den Testgewichten
  /// - Stabialisierungszeit zwischen den Messungen abwarten
  /// - Ergebnisse auswerten
  /// </summary>
  public class McCertificateWindowExternalRepeatabilityAbaTestActivity : WindowExternalRepeatabilityAbaBaseTestActivity
  {
    #region constructor

    public McCertificateWindowExternalRepeatabilityAbaTestActivity(IRecordService recordService, 
      IBalance balance, IBalanceModeManager balanceModeManager,
      IBalanceInfo balanceInfo, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICustomerReportFileHandler customerReportFileHandler)
      : base(recordService, balance, balanceModeManager,
        balanceInfo, core, weightProvider, testSpecificationProvider, customerReportFileHandler, true)
    {
    }

    #endregion

    protected override async Task RunStateMachine(CancellationToken cancellationToken)
    {
      // The request is read and cleared in one step, so it is handled at most once. A request that
      // the current state ignores, such as Continue while Waiting, is dropped rather than kept for
      // later.
      var req = AsyncReq;
      AsyncReq = AsyncRequest.None;
      if (req == AsyncRequest.Undo)
      {
        // Undo is applied before the weight is sampled, and this same pass then continues with
        // whatever state Undo left.
        RunStateMachine_Undo();
      }

      // get current weight
      IWeightSample currentWeightSample = null;
      // These defaults remain when no sample is taken (Finished) or when the sample fails the unit
      // or range checks, so the later cases treat the balance as neither near zero nor loaded.
      bool isInZeroRange = false;
      bool isInLoadRange = false;
      decimal? currentWeightTemperature = null;
      if (State != RepeatabilityState.Finished)
      {
        currentWeightSample = await WeightProvider.GetCurrentWeight(cancellationToken);
        // A NullReferenceException from the temperature read is swallowed, so the temperature
        // stays null and the measurement is stored without it.
        if (!IsApprovedModel)
        {
          try
          {
            currentWeightTemperature = await Balance.GetLoadCellTemperature(cancellationToken);
          }
          catch (NullReferenceException)
          {
          }
        }
        // Any display unit other than Unit.Safe or the configured unit gives WrongUnit. The
        // stabilization case then treats it like an unloaded pan, because isInLoadRange stays
        // false.
        if (currentWeightSample.DisplayUnit != Unit.Safe && currentWeightSample.DisplayUnit != RepeatTestSettings.MeasurementUnit)
        {
          ErrorState = ErrorState.WrongUnit;
        }
        else if (currentWeightSample.Reading == null || currentWeightSample.LoadRange != LoadRange.Normal)
        {
          // A missing reading or any load range other than Normal counts as OutOfRange, which is
          // the only error that sends WaitingForWeightStable to the interruption state.
          ErrorState = ErrorState.OutOfRange;
        }
        else
        {
          ErrorState = ErrorState.NoError;

          if (currentWeightSample.Reading != null)
          {
            // The zero range is judged against a Weight built from a tenth of the test weight's
            // gram value, for example 20 for a 200 g test weight.
            isInZeroRange = currentWeightSample.Reading.IsInRange(Weight.Zero, new Weight(RepeatTestSettings.TestWeight.Gram * 0.1m));
            isInLoadRange = IsWeightInLoadRange(currentWeightSample);
          }
        }
      }

      switch (State)
      {
        // The activity is waiting for input
        case RepeatabilityState.Waiting:
          if (req == AsyncRequest.Start)
          {
            // Both the reset and the two awaits finish before the state moves on to
            // ZeroCompensation.
            RepAbaTestResult.Reset(RepeatTestSettings.TestWeight, RepAbaTestSettings.ToleranceAba,
              RepeatTestSettings.MeasurementUnit, RepAbaTestSettings.NumberOfPretestsRequested, RepAbaTestSettings.NumberOfTestsRequested);
            await SwitchBalanceMode(cancellationToken);
            await StartStatusRecord(cancellationToken);
            State = RepeatabilityState.ZeroCompensation;
          }
          break;

        // Clear results and wait until the balance weight is stable in zero range
        case RepeatabilityState.ZeroCompensation:
          if (req == AsyncRequest.Approve)
          {
            try
            {
              // The sub-task source is linked to the outer token, so cancelling the run also
              // cancels zeroing. Both the source and the registration are disposed when the block
              // ends.
              using (SubTaskCancellationToken = new CancellationTokenSource())
              using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
              {
                // WaitingForSetZero lasts for the duration of the zeroing await, and
                // WaitingForZeroRange is set only if zeroing completes.
                State = RepeatabilityState.WaitingForSetZero;
                await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                State = RepeatabilityState.WaitingForZeroRange;

                // init result
                RepAbaTestResult.SetNextMeasurement();
              }
            }
            catch (Connector.ConnectorException)
            {
              // A connector failure ends the run with Error and is rethrown. A timeout ends it
              // with Error without rethrowing, and a cancellation ends it with Cancelled. Other
              // exception types are not caught here.
              Result = ExecutorResult.Error;
              State = RepeatabilityState.Finished;
              throw;
            }
            catch (TimeoutException)
            {
              Result = ExecutorResult.Error;
              State = RepeatabilityState.Finished;
            }
            catch (OperationCanceledException)
            {
              Result = ExecutorResult.Cancelled;
              State = RepeatabilityState.Finished;
            }
          }
          break;
          case RepeatabilityState.WaitingForZeroRange: // Wait until the balance weight is stable in zero range
          if (isInZeroRange && currentWeightSample.IsStable)
          {
            State = RepeatabilityState.WaitingToRemoveTestWeight;
          }
          break;
          case RepeatabilityState.WaitingToRemoveTestWeight: // Remove test weight
          if (IsWeightUnloaded(currentWeightSample))
          {
            State = RepeatabilityState.WaitingToLoadTestWeight;
          }
          break;

          case RepeatabilityState.WaitingToLoadTestWeight: // Wait for user to load test weight
          if (isInLoadRange)
          {
            // In automatic mode the countdown starts as soon as the weight is in load range.
            // Otherwise it starts only after the operator confirms in WaitingForContinue.
            if (RepAbaTestSettings.AutoStartSelection == EAutoStart.Automatic)
            {
              // Start automatic stabilization time countdown
              StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime);
              State = RepeatabilityState.WaitingForWeightStable;
            }
            else
            {
              State = RepeatabilityState.WaitingForContinue;
            }
          }
          break;

          case RepeatabilityState.WaitingForWeightStable: // Wait for weight to be stable
          // OutOfRange is checked first, so the timer stops and the run waits for an interruption
          // response. Leaving the load range for any other reason goes back to loading.
          if (ErrorState == ErrorState.OutOfRange)
          {
            StabilizationTimer.Stop();
            State = RepeatabilityState.WaitingForMeasurementInterruptionResponse;
          }
          else if (isInLoadRange == false) // Error, reset stabilization timer
          {
            StabilizationTimer.Stop();
            State = RepeatabilityState.WaitingToLoadTestWeight;
          }
          else if (req == AsyncRequest.Continue)
          {
            State = RepeatabilityState.MeasurementPart;
          }
          break;
          case RepeatabilityState.WaitingForContinue: // Wait for user continue operator to confirm that the test weight is placed properly
          if (isInLoadRange == false) // Error, wait for user loading the test weight
          {
            State = RepeatabilityState.WaitingToLoadTestWeight;
          }
          else if (req == AsyncRequest.Continue)
          {
            StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime);
            State = RepeatabilityState.WaitingForWeightStable;
          }
          break;
          case RepeatabilityState.MeasurementPart: // Perform measurement
          // The recorded sample is the one taken at the top of this pass, one call after the
          // Continue request that moved the state here.
          StabilizationTimer.End();

          RepAbaTestResult.SetMeasurement(currentWeightSample, currentWeightTemperature);
          Console.Beep(1000, 500);

          // Pretest and main outcomes map the same way: success gives RepetitionTestSuccess and
          // failure gives RepetitionTestFailed. Any other TestResult leaves Result unchanged.
          State = RepAbaTestResult.IsMeasurementFinished() ? RepeatabilityState.Finished : RepeatabilityState.WaitingForUnloadTestWeight;
          if (State == RepeatabilityState.Finished)
          {
            switch (RepeatTestResult.TestResult)
            {
              case TestResult.Pretest_Success:
                Result = ExecutorResult.RepetitionTestSuccess;
                break;
              case TestResult.Pretest_Failed:
                Result = ExecutorResult.RepetitionTestFailed;
                break;
              case TestResult.Success:
                Result = ExecutorResult.RepetitionTestSuccess;
                break;
              case TestResult.Failed:
                Result = ExecutorResult.RepetitionTestFailed;
                break;
            }
          }
          break;
          case RepeatabilityState.WaitingForUnloadTestWeight: // Wait for user unloading the test weight
          if (IsWeightUnloaded(currentWeightSample))
          {
            State = RepeatabilityState.WaitingToLoadTestWeight;
            // The result moves to its next measurement only after the pan has been unloaded.
            RepAbaTestResult.SetNextMeasurement();
          }
          break;
          case RepeatabilityState.WaitingForMeasurementInterruptionResponse:
          {
            if (ErrorState == ErrorState.NoError)
            {
              // After recovery, the countdown restarts from the full stabilization time only if
              // its Counter is still above zero. While the error persists, the state does not
              // change.
              if (StabilizationTimer.Counter > 0)
              {
                StabilizationTimer.Initialize(RepAbaTestSettings.StabilizationTime);
              }

              State = RepeatabilityState.WaitingForWeightStable;
            }
          }
          break;

          case RepeatabilityState.Finished: // Test finished - wait for user to close test
          // Once finished, only Abort is acted on.
          if (req == AsyncRequest.Abort)
          {
            State = RepeatabilityState.Aborted;
          }
          break;
      }
    }
  }
}
