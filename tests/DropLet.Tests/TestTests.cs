using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.DropLet.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.DropLet.Test.Sensitivity.External;
using Xunit;
using RepeatabilityError = PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ErrorState;

namespace PRIRONOR.Calralio.Balance.DropLet.Tests
{
    public class SensitivityTestTests
    {
        /// <summary>
        /// The technician confirms the settings, takes the empty pan, places the pipette test weight (the conventional
        /// weight of the DSM specification, 10 g), takes it and finishes.
        /// </summary>
        internal static async Task<ExternalSensitivityDropletTestActivity> TestAsync(Program program, decimal sensitivityError)
        {
            // The expected deviation is this error times the 10 g test weight, as the two tests'
            // values show: 0.00001 gives 0.0001 g.
            program.Instrument.SensitivityError = sensitivityError;
            var activity = await program.StartAsync<ExternalSensitivityDropletTestActivity>();
            Assert.Equal(SensitivityState.CheckTolerance, activity.State);
            activity.ConfirmSettings(true);
            var run = activity.StartAsync();
            await Program.Until(() => activity.State == SensitivityState.AwaitingLoad);
            // The pan gets exactly the weight the activity reports, 10 g here, rather than a fixed
            // value.
            program.Instrument.LoadGram = activity.TestWeight.Gram;
            await Program.Until(() => activity.State == SensitivityState.AwaitingWeightTakeoverRequest);
            activity.TakeWeight();
            await Program.Until(() => activity.State == SensitivityState.ReadyToFinish);
            activity.Finish();
            await run;
            return activity;
        }

        [Fact]
        public async Task SensitivityTest_WithThePipetteWeight_PassesAndIsRecorded()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await TestAsync(program, 0.00001m);

                Assert.Equal(10m, activity.TestWeight.Gram);
                // 0.00001 × 10 g = 0.0001 g, which is within the 0.0005 g tolerance, so the test
                // passes.
                Assert.Equal(0.0001m, activity.Deviation.Gram);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains("XP0600 0", program.Instrument.ReceivedLines);
                await Program.Until(() => program.Records.Of(typeof(ExternalSensitivityDropletTestActivity)) != null);
            }
        }

        [Fact]
        public async Task SensitivityTest_DeviationBeyondTheTolerance_Fails()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await TestAsync(program, 0.0001m);

                // 0.0001 × 10 g = 0.001 g, which exceeds the 0.0005 g tolerance, so the result is
                // Failed.
                Assert.Equal(0.001m, activity.Deviation.Gram);
                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }
    }

    public class RepeatabilityTestTests
    {
        [Fact]
        public async Task RepeatabilityTest_TakesTheEmptyPanAndThePipetteWeightForEachPointAndPasses()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ExternalRepeatabilityDropletTestActivity>();
                Assert.Equal(RepeatabilityState.None, activity.State);

                var run = activity.StartAsync();
                int loads = 0;
                // The loop relies on the run reaching ReadyToFinish. Each pass answers the current
                // state once, checks that the run has not faulted, then waits 50 ms.
                while (activity.State != RepeatabilityState.ReadyToFinish)
                {
                    switch (activity.State)
                    {
                        case RepeatabilityState.AwaitingPanEmptyConfirmation:
                            activity.ConfirmPanEmpty();
                            break;
                        case RepeatabilityState.AwaitingLoad:
                            // Only changes from an empty pan are counted, so setting 10 g again on
                            // a later poll in the same state adds nothing.
                            loads += program.Instrument.LoadGram == 0 ? 1 : 0;
                            program.Instrument.LoadGram = 10m;
                            break;
                        case RepeatabilityState.AwaitingUnload:
                            program.Instrument.LoadGram = 0m;
                            break;
                        case RepeatabilityState.AwaitingEmptyTakeoverRequest:
                        case RepeatabilityState.AwaitingWeightTakeoverRequest:
                            try
                            {
                                activity.TakeWeight();
                            }
                            catch (InvalidOperationException)
                            {
                                // The weight was taken meanwhile.
                            }

                            break;
                    }

                    Assert.False(run.IsFaulted);
                    await Task.Delay(50);
                }

                // Finish is called before the run is awaited, so the run can complete and any
                // fault it holds surfaces.
                activity.Finish();
                await run;

                // The points of the DSM specification.
                Assert.Equal(2, loads);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                await Program.Until(() => program.Records.Of(typeof(ExternalRepeatabilityDropletTestActivity)) != null);
            }
        }

        [Fact]
        public async Task RepeatabilityTest_SpecifiedInAnotherUnitThanGram_CannotStart()
        {
            // With "mg", the Program specifies a capacity of 20000 in that unit; the repeatability
            // test accepts only gram and goes to Error as soon as it starts.
            using (var program = new Program(unit: "mg"))
            {
                await program.ConnectAsync();

                var activity = await program.StartAsync<ExternalRepeatabilityDropletTestActivity>();

                Assert.Equal(RepeatabilityError.WrongUnit, activity.ErrorState);
                Assert.Equal(RepeatabilityState.Error, activity.State);
            }
        }
    }
}
