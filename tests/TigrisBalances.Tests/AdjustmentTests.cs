/*
 * Drives the balance activities end to end through the Program test host, against a
 * SicsBalance.Balance instrument that each test primes before or during the run. The activities
 * covered are internal user and service sensitivity adjustment, the AX/MX/UMX external service
 * adjustment, standard adjustment, linearity adjustment and least-square linearity. Each test
 * follows the same order: set instrument or store state, ConnectAsync, optionally MakeScreens,
 * start the activity from its menu item, then advance it by screen commands or direct calls.
 * Conditions are polled with Program.Until, and the test then checks the instrument's resulting
 * state and the records written on finish. The using blocks dispose the Program at the end of each
 * test.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare;
using Xunit;
using GeneralLinearityAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity;
using CompactLinearityAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity;
using InternalUserAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalUser.InternalUserSensitivityAdjustmentActivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class SensitivityAdjustmentTests
    {
        /// <summary>
        /// Runs the internal user adjustment of an AX26 whose instrument the caller prepares, up to its end.
        /// </summary>
        private static async Task<InternalUserAdjustment> AdjustAsync(Program program, Action<SicsBalance.Balance> prepare)
        {
            // The instrument is prepared before ConnectAsync, so the connection and the activity
            // see that state from their first command.
            prepare(program.Instrument);
            await program.ConnectAsync();
            var activity = await program.StartAsync<InternalUserAdjustment>();
            // Not awaited here: the run is kept as a task so the activity's State can be polled
            // while it works.
            var run = activity.StartAsync();
            await Program.Until(() => activity.State == SensitivityAdjustmentState.Completed);
            // Finish is called only after State reaches Completed, and the run task is awaited
            // only after Finish.
            activity.Finish();
            await run;
            return activity;
        }

        [Fact]
        public async Task InternalUserAdjustment_AdjustsWithTheBuiltInWeightAndRecordsTheCorrectionOnFinish()
        {
            using (var program = new Program("AX26"))
            {
                // The instrument starts with a sensitivity error of 0.00005; the asserts below
                // expect it at 0 afterwards, with one entry in the adjustment history.
                var activity = await AdjustAsync(program, instrument => instrument.SensitivityError = 0.00005m);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Equal(new[] { "1 internal 0.0100" }, program.Instrument.AdjustmentHistory);
                // Single also proves that exactly one record type was written for the run.
                Assert.Equal(typeof(InternalUserAdjustment).FullName, program.Records.Types.Single());
                Assert.Equal(1, program.Records.Finished);
            }
        }

        [Fact]
        public async Task InternalUserAdjustment_BalanceRefusingWithALoadOnThePan_FailsAndRecordsTheFailure()
        {
            using (var program = new Program("AX26"))
            {
                // A 50 g load on the pan makes the balance refuse the adjustment. The run then
                // fails, the history stays empty, and a finished record is still written.
                var activity = await AdjustAsync(program, instrument => instrument.LoadGram = 50m);

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Empty(program.Instrument.AdjustmentHistory);
                Assert.Equal(1, program.Records.Finished);
            }
        }

        /// <summary>
        /// From the menu with its screen made as the shell makes it: Start switches the balance into service mode, the
        /// balance adjusts with its built-in weight ("XP0602"), and Finish writes the record.
        /// </summary>
        [Fact]
        public async Task InternalServiceAdjustment_AdjustsWithTheBuiltInWeightInServiceModeAndRecordsIt()
        {
            using (var program = new Program("XS204"))
            {
                program.Instrument.SensitivityError = 0.0001m;
                await program.ConnectAsync();
                // Screens must be made before the activity starts, so that screens[activity] can
                // look up the view model built for it.
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<Adjustment.Sensitivity.InternalService.InternalServiceSensitivityAdjustmentActivity>();
                var screen = (Adjustment.Sensitivity.InternalService.InternalServiceSensitivityAdjustmentActivityViewModel)screens[activity];

                // The first Proceed starts the run; the second, once ReadyToFinish is reached,
                // finishes it and triggers the record.
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish, 30);
                screen.ProceedCommand.Execute();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // The adjustment left the instrument in service mode, which the activity switched
                // into on start.
                Assert.True(program.Instrument.ServiceMode);
                Assert.Equal(new[] { "1 internal 0.0200" }, program.Instrument.AdjustmentHistory);
                // The record is awaited by polling rather than asserted directly after Proceed.
                await Program.Until(() => program.Records.Finished == 1);
                Assert.Equal(activity.GetType().FullName, program.Records.Types.Single());
            }
        }
    }

    public class CompactExternalServiceAdjustmentTests
    {
        /// <summary>
        /// From the menu with its screen made as the shell makes it: Reset leaves the AxMxUmx external service adjustment
        /// idle (not started), and Proceed starts it again with the confirmation of its settings.
        /// </summary>
        [Fact]
        public async Task CompactExternalServiceAdjustment_ResetAndProceed_AwaitsTheConfirmationOfItsSettingsAgain()
        {
            using (var program = new Program("AX26"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<AxMxUmx.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustmentActivity>();
                var screen = (AxMxUmx.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustmentActivityViewModel)screens[activity];

                // Reset must bring the activity back to NotStarted before Proceed is sent, or
                // Proceed would act on a different state.
                screen.ResetCommand.Execute();
                Assert.Equal(SensitivityAdjustmentState.NotStarted, activity.State);
                screen.ProceedCommand.Execute();

                // After the reset, Proceed goes to awaiting confirmation of the settings rather
                // than straight into the adjustment.
                Assert.Equal(SensitivityAdjustmentState.AwaitingSettingsConfirmation, activity.State);
            }
        }
    }

    public class StandardAdjustmentTests
    {
        /// <summary>
        /// From the menu with its screen made as the shell makes it: Start with DSM's reference weight on the pan, the
        /// balance adjusts with it ("XP0603") in service mode, and Finish writes the record.
        /// </summary>
        [Fact]
        public async Task StandardAdjustment_AdjustsWithTheReferenceWeightOnThePanAndRecordsIt()
        {
            using (var program = new Program("XS204"))
            {
                program.Instrument.SensitivityError = 0.0001m;
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<Adjustment.Standard.StandardAdjustmentActivity>();
                var screen = (Adjustment.Standard.StandardAdjustmentActivityViewModel)screens[activity];

                // The 200 g load is placed before Proceed, so the balance sees the reference
                // weight on the pan when the adjustment begins.
                program.Instrument.LoadGram = 200m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);
                screen.ProceedCommand.Execute();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // Shows that the 200 g value was sent to the balance with XP0603.
                Assert.Contains("XP0603 200", program.Instrument.ReceivedLines);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                await Program.Until(() => program.Records.Finished == 1);
                Assert.Equal(typeof(Adjustment.Standard.StandardAdjustmentActivity).FullName, program.Records.Types.Single());
            }
        }

        /// <summary>
        /// With the pan empty the balance refuses the adjustment ("XP0603 E 0"): the screen shows the refusal as the run's
        /// result, and Finish records it; the same on the balance base's screen (XS204) and on the AX/MX/UMX one (AX26).
        /// </summary>
        [Theory]
        [InlineData("XS204", typeof(Adjustment.Standard.StandardAdjustmentActivity))]
        [InlineData("AX26", typeof(AxMxUmx.Adjustment.Standard.StandardAdjustmentActivity))]
        public async Task StandardAdjustment_EmptyPan_ShowsTheBalancesRefusalAndRecordsItOnFinish(string model, Type type)
        {
            using (var program = new Program(model))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                // Looks the menu item up by type name across all groups of the device info; Single
                // throws unless exactly one item matches.
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == type.FullName);
                // The AX26 case passes its AxMxUmx activity through this cast as well, so that
                // type derives from the base StandardAdjustmentActivity.
                var activity = (Adjustment.Standard.StandardAdjustmentActivity)await program.Executor.ActivateActivityAsync(item, Calralio.Core.ActivationFlags.IsUserActivity);
                var screen = (Adjustment.Standard.StandardAdjustmentActivityViewModel)screens[activity];

                screen.ProceedCommand.Execute();
                // The pan is never loaded, so the run reaches ReadyToFinish with the balance's
                // refusal instead of an adjustment.
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);

                // The screen, not the activity, carries the Error result and the failed-adjustment
                // instruction text.
                Assert.Equal(ExecutorResult.Error, screen.Result);
                Assert.Equal(Calralio.Balance.Properties.Text.AdjustmentResultFailed, screen.Instruction.Text);
                screen.ProceedCommand.Execute();
                await Program.Until(() => program.Records.Finished == 1);
                Assert.Equal(type.FullName, program.Records.Types.Single());
                // The last FormattedResult part of the record holds the "Balance:TestResult"
                // parameter, which must be the translatable key for ExecutorResult.Error.
                Assert.Equal(Localization.EnumToTranslatableKey.GetKey(ExecutorResult.Error), program.Records.Parts.OfType<Calralio.Record.FormattedResult>().Last()
                    .Items.OfType<Calralio.Record.TranslatableParameter>().Single(p => p.Key == "Balance:TestResult").Value);
            }
        }

        /// <summary>
        /// The standard adjustment done with a 199 g weight taken as DSM's 200 g reference weight, then the sensitivity test
        /// from its menu item with that weight: the balance reads it as the reference weight the adjustment took it for.
        /// </summary>
        [Fact]
        public async Task StandardAdjustment_WithAWrongButAcceptedWeight_LeavesTheBalanceReadingItAsTheReferenceWeight()
        {
            using (var program = new Program("XS204"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var adjustment = await program.StartAsync<Adjustment.Standard.StandardAdjustmentActivity>();
                var adjustmentScreen = (Adjustment.Standard.StandardAdjustmentActivityViewModel)screens[adjustment];
                // 199 g goes on the pan while the adjustment takes it as the 200 g reference
                // weight.
                program.Instrument.LoadGram = 199m;
                adjustmentScreen.ProceedCommand.Execute();
                await Program.Until(() => adjustment.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);
                adjustmentScreen.ProceedCommand.Execute();
                // The record must be finished before the sensitivity test is activated from the
                // menu.
                await Program.Until(() => program.Records.Finished == 1);

                // The menu item once the home screen is back.
                program.Instrument.LoadGram = 0m;
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivity).FullName);
                // Enqueue is added to the flags here, as the test activity is activated after the
                // adjustment has run.
                var test = (Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivity)await program.Executor.ActivateActivityAsync(item, Core.ActivationFlags.IsUserActivity | Core.ActivationFlags.Enqueue);
                var testScreen = (Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivityViewModel)screens[test];
                testScreen.ProceedCommand.Execute();
                // The test is advanced by Proceed and then waits for a load; the pan is empty
                // until then, and 199 g is placed only once AwaitingLoad is reached.
                await Program.Until(() => test.State == SensitivityState.AwaitingLoad, 30);
                program.Instrument.LoadGram = 199m;
                await Program.Until(() => test.State == SensitivityState.AwaitingWeightTakeoverRequest);
                testScreen.ProceedCommand.Execute();
                await Program.Until(() => test.State == SensitivityState.ReadyToFinish);

                // Having been adjusted on 199 g called 200 g, the balance now reads the same 199 g
                // as 200 g.
                Assert.Equal(200m, test.TestWeightWeighing.Gram);
            }
        }

        /// <summary>
        /// The balance in service mode zeroed with a 4 g container on the pan, then the standard adjustment from its menu item
        /// with a 199 g weight added for DSM's 200 g reference weight: afterwards the balance reads that weight as the
        /// reference weight.
        /// </summary>
        [Fact]
        public async Task StandardAdjustment_OnAZeroedContainer_LeavesTheBalanceReadingTheWeightAsTheReferenceWeight()
        {
            using (var program = new Program("XS204"))
            {
                program.Instrument.SensitivityError = 0.0001m;
                await program.ConnectAsync();
                // Service mode is set before zeroing, and the zero with 4 g on the pan must be
                // accepted ("Z A").
                program.Instrument.ServiceMode = true;
                program.Instrument.LoadGram = 4m;
                Assert.Equal("Z A", program.Instrument.Answer("Z")[0]);
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<Adjustment.Standard.StandardAdjustmentActivity>();
                var screen = (Adjustment.Standard.StandardAdjustmentActivityViewModel)screens[activity];

                // 203 g on the zeroed 4 g container leaves a net 199 g, which the adjustment takes
                // as the 200 g reference.
                program.Instrument.LoadGram = 203m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);
                screen.ProceedCommand.Execute();
                await Program.Until(() => program.Records.Finished == 1);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // Reading 200.0000 g with 203 g on the pan shows both the 4 g zero point and the
                // 199→200 g adjustment held.
                Assert.Equal("S S   200.0000 g", program.Instrument.Answer("S")[0]);
            }
        }
    }

    public class LinearityAdjustmentTests
    {
        [Fact]
        public async Task GeneralLinearityAdjustment_TakesTheMethodFromBlock7AndAdjustsWithTheBuiltInWeight()
        {
            using (var program = new Program("XP205"))
            {
                program.Instrument.SensitivityError = 0.0001m;
                // Setting block 7 holds 1 here, and the assert below expects it to select
                // DeltaTDefault on an XP205.
                program.Instrument.SettingBlocks[7] = 1;
                // The linearity configuration in the store is set before ConnectAsync, for the
                // activity to read once it starts.
                program.Store.WeighingConfigurations[0].Configuration.Linearity = new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 100m, Tolerance = 0.0002m, MaxCap = 200m };
                await program.ConnectAsync();
                var activity = await program.StartAsync<GeneralLinearityAdjustment>();
                var run = activity.StartAsync();
                await Program.Until(() => activity.State == LinearityState.Results_finished);

                Assert.Equal(LinearityMethod.DeltaTDefault, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.Done_passed, activity.Result);
                // The expected step sequence is compared by the numeric value of each state.
                Assert.Equal(new[] { LinearityState.SetZero, LinearityState.LinearityAnalysis, LinearityState.ZeroStart, LinearityState.CalTestStart, LinearityState.ZeroEnd }.Select(s => (int)s),
                    activity.Steps.Select(step => (int)step.State));
                Assert.Equal(new[] { "1 internal 0.0200" }, program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;
                Assert.Equal(typeof(GeneralLinearityAdjustment).FullName, program.Records.Types.Single());
            }
        }

        [Fact]
        public async Task CompactLinearityAdjustment_TakesItsOwnMethodFromBlock7AndCompletesWithARecord()
        {
            using (var program = new Program("AX26"))
            {
                // With block 7 at 2, the AX26 activity is expected to pick Simplified.
                program.Instrument.SettingBlocks[7] = 2;
                program.Store.WeighingConfigurations[0].Configuration.Linearity = new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 10m, Tolerance = 0.0002m, MaxCap = 20m };
                await program.ConnectAsync();
                var activity = await program.StartAsync<CompactLinearityAdjustment>();
                var run = activity.StartAsync();
                // This variant stops at AdjustmentRequestStop and reaches Completed only after
                // Finish.
                await Program.Until(() => activity.State == LinearityState.AdjustmentRequestStop);

                Assert.Equal(LinearityMethod.Simplified, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.Done_passed, activity.Result);
                Assert.Single(program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;
                // Compared as int, like the step states in the previous test.
                Assert.Equal((int)LinearityState.Completed, (int)activity.State);
                Assert.Equal(typeof(CompactLinearityAdjustment).FullName, program.Records.Types.Single());
            }
        }
    }

    public class LeastSquareLinearityAdjustmentTests
    {
        [Fact]
        public async Task LeastSquareLinearity_FitsTheReadingsOfTheFourWeightsAndWritesTheEightValuesToBlock7()
        {
            using (var program = new Program("XP205"))
            {
                // The repeatability configuration is set in the store before connecting, as the
                // linearity store configuration is in the tests above.
                program.Store.WeighingConfigurations[0].Configuration.Repeatability = new DSM.Arm.V1.ConfigurationRepeatability { ReferenceWeight = 100m, Tolerance = 0.0003m, Points = 2 };
                await program.ConnectAsync();
                var activity = await program.StartAsync<LeastSquareActivity>();
                await Program.Until(() => activity.ActLeastSquareLinState == LeastSquareLinState.Ready);

                // The loads of the screen's steps: each weight alone between zero readings, then the combinations.
                decimal a = 20.0003m, b = 100.0010m, c = 19.9998m, d = 50.0002m;
                // There are 17 loads: 0,a,0,b,0,c,0,d,0 weigh each weight between zero readings,
                // and eight combination steps follow. For example, a+b is 120.0013 and a+b+c+d is
                // 190.0013. Each load is set before the Proceed that takes its reading.
                foreach (decimal load in new[] { 0, a, 0, b, 0, c, 0, d, 0, a, a + b, a + b + c, a + b + c + d, b + c + d, c + d, d, 0 })
                {
                    program.Instrument.LoadGram = load;
                    await activity.Proceed();
                }

                Assert.Equal(LeastSquareLinState.ReadyToWriteLsLinToDevice, activity.ActLeastSquareLinState);
                // After the 17 readings, two further Proceed calls take the activity from
                // ReadyToWriteLsLinToDevice through writing; values and record are checked only
                // afterwards.
                await activity.Proceed();
                await activity.Proceed();

                // The masses the fit finds, then the coefficients of a deviation from linear the balance does not have.
                Assert.Equal(new[] { 20.0003, 100.001, 19.9998, 50.0002 }, program.Instrument.LeastSquareValues.Take(4).Select(v => Math.Round(v, 4)));
                // All values after the first four are below 1e-9, so no nonlinear correction was
                // written.
                Assert.All(program.Instrument.LeastSquareValues.Skip(4), v => Assert.True(Math.Abs(v) < 1e-9));
                Assert.Equal(typeof(LeastSquareActivity).FullName, program.Records.Types.Single());
                Assert.Equal(1, program.Records.Finished);
            }
        }

        [Fact]
        public async Task LeastSquareLinearity_StepsTakenWithTheWeightsLeftOffThePan_WriteNoFitToTheBalance()
        {
            using (var program = new Program("XP205"))
            {
                program.Store.WeighingConfigurations[0].Configuration.Repeatability = new DSM.Arm.V1.ConfigurationRepeatability { ReferenceWeight = 100m, Tolerance = 0.0003m, Points = 2 };
                await program.ConnectAsync();
                var activity = await program.StartAsync<LeastSquareActivity>();
                await Program.Until(() => activity.ActLeastSquareLinState == LeastSquareLinState.Ready);

                // Every reading zero: the fit cannot find the masses and reports a failure.
                for (int step = 0; step < 17; step++)
                {
                    await activity.Proceed();
                }

                Assert.Equal(LeastSquareLinState.Error, activity.ActLeastSquareLinState);
                // On Error nothing reached the balance's least-square values.
                Assert.Empty(program.Instrument.LeastSquareValues);
            }
        }
    }
}
