/*
 * Drives the DaVinci balance adjustments end to end through the Program harness and its simulated
 * instrument. Each test connects, sets the instrument's load, errors, stops or settings, and
 * starts an adjustment activity. It then polls with Program.Until until the activity reaches a
 * waiting state. The checks read the activity's state and result together with what the instrument
 * recorded: received command lines, the remaining sensitivity error and the adjustment history.
 * Some tests call the activity's StartAsync and Finish directly. Others build the screens with
 * MakeScreens and press ProceedCommand as a user would.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Tests.Harness;
using Xunit;
using ExternalServiceSensitivityAdjustmentActivity = PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.ExternalServiceSensitivity.ExternalServiceSensitivityAdjustmentActivity;
using InternalUserSensitivityAdjustmentActivity = PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustmentActivity;
using LinearityAdjustmentActivity = PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Linearity.LinearityAdjustmentActivity;
using StandardAdjustmentActivity = PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Standard.StandardAdjustmentActivity;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class AdjustmentTests
    {
        [Fact]
        public async Task StandardAdjustment_AdjustsWithTheDsmReferenceWeightOnThePan_WithoutItTheBalanceAbortsIt()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // Sets an error of 0.0002 for the adjustment to remove and puts 200 g on the pan.
                program.Instrument.SensitivityError = 0.0002m;
                program.Instrument.LoadGram = 200m;
                var activity = await program.StartActivityAsync<StandardAdjustmentActivity>();

                // Not awaited here: the run waits in WaitingForManualStatusUpdate until Finish, so
                // awaiting it first would never return.
                var run = activity.StartAsync();
                await Program.Until(() => activity.State == StandardAdjustmentState.WaitingForManualStatusUpdate);

                Assert.Equal(ExecutorResult.Success, activity.Result);
                Assert.Contains("XP0623 1 200", program.Instrument.ReceivedLines);
                // A successful run leaves the instrument with no sensitivity error.
                Assert.Equal(0m, program.Instrument.SensitivityError);
                activity.Finish();
                await run;
                Assert.Equal(StandardAdjustmentState.Finished, activity.State);

                // The same activity runs again with an empty pan. The result is Fail, and the
                // history still holds only the first run's entry, so the failed run added none.
                program.Instrument.LoadGram = 0m;
                run = activity.StartAsync();
                await Program.Until(() => activity.State == StandardAdjustmentState.WaitingForManualStatusUpdate);

                Assert.Equal(ExecutorResult.Fail, activity.Result);
                Assert.Single(program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;
            }
        }

        /// <summary>
        /// The standard adjustment from its menu item, its screen made as the shell makes it: Start with the reference weight
        /// on the pan, then Finish ends the run: its record is written and the screen gives way to the home screen.
        /// </summary>
        [Fact]
        public async Task StandardAdjustment_FinishOnItsScreenRecordsTheRunAndClosesTheScreen()
        {
            using (var program = new Program())
            {
                var records = new RecordTexts();
                // Registered before the activity starts, so the record written when the run ends
                // reaches this processor.
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<StandardAdjustmentActivity>();
                // MakeScreens maps each started activity to its view model, so the screen is
                // looked up by the activity.
                var screen = (Adjustment.Standard.StandardAdjustmentActivityViewModel)screens[activity];

                // The load is 200.0003 g, 0.3 mg over 200 g, and the run still ends Passed.
                program.Instrument.LoadGram = 200.0003m;
                // The first Proceed starts the run. Once the activity waits for the manual status
                // update, the second Proceed finishes it.
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == StandardAdjustmentState.WaitingForManualStatusUpdate);
                screen.ProceedCommand.Execute();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // A record's first text is the activity type's full name, which picks out this
                // run's record among any others.
                await Program.Until(() => records.Texts.Any(texts => texts[0] == activity.GetType().FullName));
                // Once the executor's current activity is no longer this one, the screen has given
                // way.
                await Program.Until(() => program.Executor.CurrentActivity != activity);
            }
        }

        /// <summary>
        /// The standard adjustment from its menu item on its screen, a 196 g weight taken for DSM's 200 g reference weight:
        /// afterwards the balance reads that weight as the reference weight.
        /// </summary>
        [Fact]
        public async Task StandardAdjustment_WithAWrongButAcceptedWeight_LeavesTheBalanceReadingItAsTheReferenceWeight()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<StandardAdjustmentActivity>();
                var screen = (Adjustment.Standard.StandardAdjustmentActivityViewModel)screens[activity];

                // Puts 196 g on the pan where the test expects 200 g; the run accepts it anyway.
                program.Instrument.LoadGram = 196m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == StandardAdjustmentState.WaitingForManualStatusUpdate);
                screen.ProceedCommand.Execute();
                await Program.Until(() => program.Executor.CurrentActivity != activity);

                Assert.Contains("XP0623 1 200", program.Instrument.ReceivedLines);
                // With the same 196 g still on the pan, the instrument's reply to S shows 200.0000
                // g.
                Assert.Equal("S S   200.0000 g", program.Instrument.Answer("S")[0]);
            }
        }

        [Fact]
        public async Task InternalUserSensitivityAdjustment_CalibratesWithTheBuiltInWeightAndReportsTheDeviation_ALoadedPanFailsIt()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // A relative error of 0.0001 is 0.01 %, which with four decimals reads 0.0100 %.
                // That matches the start and the end of ResultString checked below.
                program.Instrument.SensitivityError = 0.0001m;
                var activity = await program.StartActivityAsync<InternalUserSensitivityAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.StartsWith("0", activity.ResultString);
                Assert.EndsWith("0100 %", activity.ResultString);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Contains("LEGAL_REQUEST_TIMEOUT", program.Instrument.ReceivedLines);
                activity.Finish();
                await run;

                // The second run starts with 50 g on the pan. It ends Failed, and the history
                // keeps only the first run's entry.
                program.Instrument.LoadGram = 50m;
                run = activity.StartAsync();
                await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish);

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Single(program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;
            }
        }

        [Fact]
        public async Task InternalUserSensitivityAdjustment_OnACompactNarfiBalanceCalibratesWithTheBuiltInWeight()
        {
            // The same calibration on a compact XPR205N.
            using (var program = new Program("XPR205N", Program.Compact))
            {
                await program.ConnectAsync();
                program.Instrument.SensitivityError = 0.0001m;
                var activity = await program.StartAsync<InternalUserSensitivityAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                activity.Finish();
                await run;
            }
        }

        [Fact]
        public async Task ExternalServiceSensitivityAdjustment_WaitsUntilTheLevelIsUnchangedThenCalibratesWithTheWeight()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // While the level reads as changed, the activity keeps sending LEVEL and does not
                // calibrate.
                program.Instrument.LevelChanged = true;
                program.Instrument.LoadGram = 200m;
                var activity = await program.StartActivityAsync<ExternalServiceSensitivityAdjustmentActivity>();

                var run = activity.StartAsync();
                // Two LEVEL queries prove that it polled again. No calibration has been sent yet.
                await Program.Until(() => program.Instrument.ReceivedLines.Count(line => line == "LEVEL") >= 2);
                Assert.DoesNotContain("SENSITIVITY_CALIBRATION", program.Instrument.ReceivedLines);
                // Clearing the flag lets the next poll go on to the calibration.
                program.Instrument.LevelChanged = false;
                await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Single(program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;
            }
        }

        [Fact]
        public async Task LinearityAdjustment_LinearizesWithTheBuiltInWeightsInServiceMode_AnUnstablePanCannotBeZeroed()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<LinearityAdjustmentActivity>();
                // The method is chosen before StartAsync, which is when the run uses it.
                activity.SelectedMethod = LinearityMethod.ProductionLinearization;

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == LinearityState.ReadyToFinish);

                Assert.Equal(ExecutorResult.Ok, activity.Result);
                Assert.Contains("XP0600 1", program.Instrument.ReceivedLines);
                Assert.Contains("XP0622 2", program.Instrument.ReceivedLines);
                Assert.Single(program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;

                // The run is repeated on the same activity with unstable readings.
                program.Instrument.Stable = false;
                run = activity.StartAsync();
                // An unstable pan may end the run instead of reaching ReadyToFinish, so the wait
                // accepts either outcome.
                await Program.Until(() => run.IsCompleted || activity.State == LinearityState.ReadyToFinish);

                Assert.NotEqual(ExecutorResult.Ok, activity.Result);
                // The history still holds one entry: the failed run added none.
                Assert.Single(program.Instrument.AdjustmentHistory);
            }
        }

        /// <summary>
        /// With the built-in weights the balance reports both weights on the pan ("1+2") after the first weight ("1+0"):
        /// in that order that step is correct, not out of sequence.
        /// </summary>
        [Fact]
        public async Task LinearityAdjustment_TheSecondLoadStepAfterACorrectFirstOneIsCorrect()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<LinearityAdjustmentActivity>();
                activity.SelectedMethod = LinearityMethod.ProductionLinearization;

                // The task is discarded because the test waits on the state, not on the run.
                _ = activity.StartAsync();
                await Program.Until(() => activity.State == LinearityState.ReadyToFinish);

                // SkipWhile drops the steps before Ok_11, so only the sequence from there on is
                // compared, in order.
                Assert.Equal(new List<LinearityState> { LinearityState.Ok_11, LinearityState.Ok_13, LinearityState.Ok_19, LinearityState.Ok_08 },
                    activity.Steps.Select(step => step.State).SkipWhile(state => state != LinearityState.Ok_11));
            }
        }

        /// <summary>
        /// The three-point external service item takes the method from the balance's setting block 7 (2: three points with
        /// the built-in weights) and runs it.
        /// </summary>
        [Fact]
        public async Task ServiceLinearityAdjustment_TakesTheMethodFromTheBalancesSettingBlock7AndRunsIt()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                program.Instrument.SettingBlocks[7] = 2;
                var activity = await program.StartActivityAsync<Balance.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                // The method is set from setting block 7 during the run, not before it.
                Assert.Equal(LinearityMethod.ThreePointInternal, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.Ok, activity.Result);
                Assert.Contains("XP0622 2", program.Instrument.ReceivedLines);
            }
        }

        [Fact]
        public async Task LeastSquareLinearityAdjustment_ReadsTheFourWeightsFromBlock7AndWritesTheFittedValues()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<LeastSquareActivity>();
                // No load is fed until the activity reports Ready.
                await Program.Until(() => activity.ActLeastSquareLinState == LeastSquareLinState.Ready);

                // Each weight alone between zero readings, then the combinations.
                decimal a = 20.0003m, b = 100.0010m, c = 19.9998m, d = 50.0002m;
                // Feeds 17 loads, one per Proceed. First come the nine readings that put each
                // weight alone between zero readings. Then come a, a+b, a+b+c and a+b+c+d, then
                // b+c+d, c+d and d, and a closing zero.
                foreach (decimal load in new[] { 0, a, 0, b, 0, c, 0, d, 0, a, a + b, a + b + c, a + b + c + d, b + c + d, c + d, d, 0 })
                {
                    program.Instrument.LoadGram = load;
                    await activity.Proceed();
                }

                // One more Proceed after the last zero reading moves the activity to
                // ReadyToFinish.
                await activity.Proceed();
                Assert.Equal(LeastSquareLinState.ReadyToFinish, activity.ActLeastSquareLinState);
                // The readings are exact sums of the four weights, so the fit gives the weights
                // back. Rounding to four decimals removes floating-point noise from the doubles.
                Assert.Equal(new[] { 20.0003, 100.001, 19.9998, 50.0002 }, program.Instrument.LeastSquareValues.Take(4).Select(v => Math.Round(v, 4)));
            }
        }

        [Fact]
        public async Task LevelSensorAdjustmentWithDraftShield_OpensTheDraftShieldAndAwaitsTheStart()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<Balance.Adjustment.LevelSensor.WithDraftShield.LevelSensorAdjustmentWithDraftShieldActivity>();

                // The analytical balance's draft shield opens as one sliding door.
                await Program.Until(() => program.Instrument.DoorsOpen[0]);
                Assert.Equal(BaseClasses.LevelSensor.LevelSensorAdjustmentState.AwaitingStart, activity.State);
                Assert.Single(activity.Checklist);
            }
        }

        [Fact]
        public async Task HeightStopAdjustment_ReadsBothStopsInServiceModeAndTellsWhichWayToCorrect()
        {
            using (var program = new Program())
            {
                // The upper stop is set to 0.45 and the lower to -0.25 before connecting, so the
                // run reads them back.
                program.Instrument.HeightStops[0] = 0.45m;
                program.Instrument.HeightStops[1] = -0.25m;
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<Balance.Adjustment.HeightStop.HeightStopAdjustmentActivity>();

                await activity.TestPositions();

                Assert.Equal(Balance.Adjustment.HeightStop.HeightStopState.ReadyToFinish, activity.State);
                Assert.Equal(new[] { 0.45, -0.25 }, new[] { activity.UpperPosition, activity.LowerPosition });
                Assert.Equal(Balance.Adjustment.HeightStop.PositionStatus.OutsideTolerance, activity.PositionStatus);
                // Here the upper stop lies further out (0.45 against 0.25) and the correction is
                // Down. In the next test the lower stop lies further out (0.50 against 0.20) and
                // the correction is Up.
                Assert.Equal(Balance.Adjustment.HeightStop.Correction.Down, activity.Correction);
                Assert.Equal(0, program.Instrument.LiftStop);
                Assert.Contains("XP0600 1", program.Instrument.ReceivedLines);
            }
        }

        [Fact]
        public async Task LinearityAdjustmentWithTheBuiltInWeights_TheAdjustmentHistoryListsTheDeviationItFound()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                program.Instrument.SensitivityError = 0.0001m;
                var adjustment = await program.StartAsync<LinearityAdjustmentActivity>();
                adjustment.SelectedMethod = LinearityMethod.ProductionLinearization;
                // The adjustment is not finished. The history is opened once the adjustment
                // reaches ReadyToFinish.
                _ = adjustment.StartAsync();
                await Program.Until(() => adjustment.State == LinearityState.ReadyToFinish);

                var history = await program.StartAsync<Balance.History.AdjustmentHistoryActivity>();
                // The history loads its items after it starts, so the test waits until exactly one
                // is there.
                await Program.Until(() => history.HistoryItems.Count == 1);
                Assert.Equal(0.02m, ((Balance.History.IAdjustmentHistoryItem)history.HistoryItems.Single()).Deviation);
            }
        }

        [Fact]
        public async Task HeightStopAdjustment_ALowerStopFurtherOutThanTheUpperOne_IsOutsideTolerance()
        {
            using (var program = new Program())
            {
                program.Instrument.HeightStops[0] = 0.20m;
                program.Instrument.HeightStops[1] = -0.50m;
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<Balance.Adjustment.HeightStop.HeightStopAdjustmentActivity>();

                await activity.TestPositions();

                Assert.Equal(Balance.Adjustment.HeightStop.PositionStatus.OutsideTolerance, activity.PositionStatus);
                Assert.Equal(Balance.Adjustment.HeightStop.Correction.Up, activity.Correction);
            }
        }
    }
}
