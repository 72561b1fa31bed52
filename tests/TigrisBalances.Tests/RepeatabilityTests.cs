/*
 * Runs the repeatability A-B-A tests of the weighing window on an AX26 program: external weight,
 * internal weight, the certificate variant with its own state names, and an undo of the first
 * reading. Each test gives the store a 100 g reference weight with 5 points and starts the run
 * without awaiting it. It then confirms the settings and the empty pan and polls a handler that
 * sets the instrument's load or takes the weight as the state asks. The series is checked through
 * Types and the single record through the RecordSpy.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using Xunit;
using WindowInternalRepeatability = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.Internal.Window.WindowInternalRepeatabilityAbaTestActivity;
using WindowExternalRepeatability = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.External.Window.WindowExternalRepeatabilityAbaTestActivity;
using McCertificateWindowExternalRepeatability = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.External.Window.McCertificateWindowExternalRepeatabilityAbaTestActivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class WindowRepeatabilityTests
    {
        /// <summary>
        /// The readings of the A-B-A series in their order.
        /// </summary>
        private static string[] Types(RepeatabilityBaseTestActivity activity) =>
            activity.RepeatTestResult.ReadOnlyTestMeasurements.Select(m => ((BaseClasses.Repeatability.ABA.RepeatabilityAbaTestMeasurement)m).Type.ToString()).ToArray();

        /// <summary>
        /// The weighing window: zeroed with the window's preload on the pan, the pan emptied reads underload, and each
        /// series of the test weight is put on, taken over and taken off until the test is done.
        /// </summary>
        [Fact]
        public async Task WindowExternalRepeatability_TakesTheSeriesBetweenUnderloadAndTheTestWeightAndRecordsThePass()
        {
            using (var program = new Program("AX26"))
            {
                // The repeatability configuration is put on the store before ConnectAsync so the
                // activity reads it. These settings give the series asserted below: A, four B-C
                // pairs, then B and CLast.
                program.Store.WeighingConfigurations[0].Configuration.Repeatability = new DSM.Arm.V1.ConfigurationRepeatability { ReferenceWeight = 100m, Tolerance = 0.0002m, Points = 5, McStabilisationTimeValue = 1 };
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowExternalRepeatability>();
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                await Program.Until(() => activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation);
                // 3 g sits on the pan when the empty pan is confirmed, so the zero is taken with
                // that preload on. Taking it off afterwards reads below zero.
                program.Instrument.LoadGram = 3m;
                activity.ConfirmPanEmpty();

                await Program.Until(() =>
                {
                    switch (activity.State)
                    {
                        // Both states want an empty pan: after zeroing the preload comes off, and
                        // after each take-over the test weight does.
                        case RepeatabilityState.AwaitingAfterZeroRemoveWeight:
                        case RepeatabilityState.AwaitingTestWeightUnload:
                            program.Instrument.LoadGram = 0m;
                            break;
                        case RepeatabilityState.AwaitingTestWeightLoad:
                            program.Instrument.LoadGram = 100m;
                            break;
                        case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
                            // TakeWeight can throw InvalidOperationException while the state still
                            // reads the take-over step. Swallowing it lets the next poll try
                            // again.
                            try
                            {
                                activity.TakeWeight();
                            }
                            catch (InvalidOperationException)
                            {
                            }

                            break;
                    }

                    return activity.State == RepeatabilityState.ReadyToFinish;
                }, 60);

                await Program.Until(() => activity.Result == ExecutorResult.Passed, 2); // set just after the state
                Assert.Equal(new[] { "A", "B", "C", "B", "C", "B", "C", "B", "C", "B", "CLast" }, Types(activity));
                // Finish is called only once the result is Passed, and the run is awaited before
                // the single record is checked.
                activity.Finish();
                await run;
                Assert.Equal(typeof(WindowExternalRepeatability).FullName, program.Records.Types.Single());
            }
        }

        /// <summary>
        /// The certificate's window test steps through its own state names (other names of the base's steps): started by
        /// the settings, zeroed with the window's preload on the pan, each load continued, and finished with its record without a Finish.
        /// </summary>
        [Fact]
        public async Task McCertificateWindowExternalRepeatability_RunsItsOwnStepsToThePassAndRecordsIt()
        {
            using (var program = new Program("AX26"))
            {
                program.Store.WeighingConfigurations[0].Configuration.Repeatability = new DSM.Arm.V1.ConfigurationRepeatability { ReferenceWeight = 100m, Tolerance = 0.0002m, Points = 5, McStabilisationTimeValue = 1 };
                await program.ConnectAsync();
                var activity = await program.StartAsync<McCertificateWindowExternalRepeatability>();
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                // This variant waits in ZeroCompensation where the base test waits for the
                // empty-pan confirmation, yet ConfirmPanEmpty still moves it on.
                await Program.Until(() => activity.State == RepeatabilityState.ZeroCompensation);
                program.Instrument.LoadGram = 3m;
                activity.ConfirmPanEmpty();
                await Program.Until(() =>
                {
                    switch (activity.State)
                    {
                        case RepeatabilityState.WaitingToRemoveTestWeight:
                        case RepeatabilityState.WaitingForUnloadTestWeight:
                            program.Instrument.LoadGram = 0m;
                            break;
                        case RepeatabilityState.WaitingToLoadTestWeight:
                            program.Instrument.LoadGram = 100m;
                            break;
                        // WaitingForContinue is this variant's take-over step, answered with
                        // TakeWeight as in the base test.
                        case RepeatabilityState.WaitingForContinue:
                            try
                            {
                                activity.TakeWeight();
                            }
                            catch (InvalidOperationException)
                            {
                            }

                            break;
                    }

                    // No Finish is called here. The loop ends when the run task itself completes,
                    // and the result is asserted after awaiting it.
                    return run.IsCompleted;
                }, 60);

                await run;
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(new[] { "A", "B", "C", "B", "C", "B", "C", "B", "C", "B", "CLast" }, Types(activity));
                Assert.Equal(typeof(McCertificateWindowExternalRepeatability).FullName, program.Records.Types.Single());
            }
        }

        [Fact]
        public async Task WindowInternalRepeatability_WeighsTheBuiltInWeightInSeriesAndRecordsThePass()
        {
            using (var program = new Program("AX26"))
            {
                program.Store.WeighingConfigurations[0].Configuration.Repeatability = new DSM.Arm.V1.ConfigurationRepeatability { ReferenceWeight = 100m, Tolerance = 0.0002m, Points = 5, McStabilisationTimeValue = 1 };
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowInternalRepeatability>();
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                await Program.Until(() => activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation);
                // With the built-in weight no load is ever set. The handler only takes the weight
                // over when asked.
                activity.ConfirmPanEmpty();
                await Program.Until(() =>
                {
                    if (activity.State == RepeatabilityState.AwaitingTestWeightTakeoverRequest2)
                    {
                        try
                        {
                            activity.TakeWeight();
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }

                    return activity.State == RepeatabilityState.ReadyToFinish;
                }, 60);

                await Program.Until(() => activity.Result == ExecutorResult.Passed, 2);
                Assert.Equal(new[] { "A", "B", "C", "B", "C", "B", "C", "B", "C", "B", "CLast" }, Types(activity));
                // At least one received line must start with "XP2300 ", space included, compared
                // ordinally.
                Assert.Contains(program.Instrument.ReceivedLines, line => line.StartsWith("XP2300 ", StringComparison.Ordinal));
                activity.Finish();
                await run;
                Assert.Equal(typeof(WindowInternalRepeatability).FullName, program.Records.Types.Single());
            }
        }

        /// <summary>
        /// The first reading taken is undone: the test asks again for the empty pan, is zeroed anew and runs to its pass.
        /// </summary>
        [Fact]
        public async Task WindowExternalRepeatability_UndoOfTheOnlyReading_AsksForTheEmptyPanAgainAndRunsToThePass()
        {
            using (var program = new Program("AX26"))
            {
                program.Store.WeighingConfigurations[0].Configuration.Repeatability = new DSM.Arm.V1.ConfigurationRepeatability { ReferenceWeight = 100m, Tolerance = 0.0002m, Points = 5, McStabilisationTimeValue = 1 };
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowExternalRepeatability>();
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                // The flag makes Undo happen only at the first unload step. Later unload states
                // fall through to the empty-pan case.
                var undone = false;
                await Program.Until(() =>
                {
                    switch (activity.State)
                    {
                        // The empty-pan step comes twice, before the first reading and again after
                        // the undo, so it is answered inside the loop with the 3 g preload each
                        // time.
                        case RepeatabilityState.AwaitingPanEmptyConfirmation:
                            program.Instrument.LoadGram = 3m;
                            activity.ConfirmPanEmpty();
                            break;
                        // C# tries the case labels in order, so this guarded label catches the
                        // first unload before the plain AwaitingTestWeightUnload label below.
                        case RepeatabilityState.AwaitingTestWeightUnload when !undone:
                            undone = true;
                            activity.Undo();
                            break;
                        case RepeatabilityState.AwaitingAfterZeroRemoveWeight:
                        case RepeatabilityState.AwaitingTestWeightUnload:
                            program.Instrument.LoadGram = 0m;
                            break;
                        case RepeatabilityState.AwaitingTestWeightLoad:
                            program.Instrument.LoadGram = 100m;
                            break;
                        case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
                            try
                            {
                                activity.TakeWeight();
                            }
                            catch (InvalidOperationException)
                            {
                            }

                            break;
                    }

                    return activity.State == RepeatabilityState.ReadyToFinish;
                }, 60);

                await Program.Until(() => activity.Result == ExecutorResult.Passed, 2); // set just after the state
                // After the undo the finished series is the same as in a run without one.
                Assert.Equal(new[] { "A", "B", "C", "B", "C", "B", "C", "B", "C", "B", "CLast" }, Types(activity));
                activity.Finish();
                await run;
            }
        }
    }
}
