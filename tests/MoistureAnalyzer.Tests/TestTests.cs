/*
 * Runs two linearity tests against a DSM weighing specification of 120 g capacity and a 0.001 g
 * digit. The absolute test loads the 50 g test weight in steps up to 100 g, and a sensitivity
 * error of 0.00002 makes the recorded readings 50.001 g and 100.002 g. A polling callback answers
 * each waiting state of that test: it confirms the empty pan, puts the step's load on the pan,
 * takes the reading, and empties the pan. The differential test runs on both lines with 25 g steps
 * and must end with a Success result row.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Linearity.Absolute;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.DSM.Arm.V1;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    public class TestTests
    {
        /// <summary>
        /// The DSM specification's test weight is loaded in steps up to its maximum load, the pan emptied in between; the
        /// analyzer's readings are recorded against each step.
        /// </summary>
        [Fact]
        public async Task LinearityAbsolute_LoadsTheTestWeightInStepsUpToTheMaximum_PassesAndRecordsEachReading()
        {
            using (var program = new Program())
            {
                program.Store.Devices.Single().DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 120m, D1 = 0.001m, UnitOfMeasure = "g" };
                program.Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
                {
                    ModelName = "HX60",
                    Configuration = new ConfigurationWeighing { Capacity1 = 120m, D1 = 0.001m, UnitOfMeasure = "g", Linearity = new ConfigurationLinearity { ReferenceWeight = 50m, Tolerance = 0.003m, MaxCap = 100m, Absolute = true } }
                });
                // Readings are scaled by 1 + 0.00002. For example, 50 g × 1.00002 = 50.001 g and
                // 100 g × 1.00002 = 100.002 g, the values asserted below.
                program.Instrument.SensitivityError = 0.00002m;
                await program.ConnectAsync();
                var activity = await program.ActivateAsync<LinearityAbsoluteTestActivity>();

                activity.ConfirmSettings();
                // The run is left pending; the polling loop below advances it by answering each
                // state it waits in.
                var run = activity.StartAsync();
                await Program.Until(() =>
                {
                    switch (activity.State)
                    {
                        case LinearityTestState.AwaitingPanEmptyConfirmation:
                            activity.ConfirmPanEmpty();
                            break;
                        case LinearityTestState.AwaitingTestWeightLoad:
                            // The load is set to the current step's test weight, so the analyzer
                            // reads that step with the sensitivity error applied.
                            program.Instrument.LoadGram = activity.TestWeightStepLoad.Gram;
                            break;
                        case LinearityTestState.AwaitingTestWeightTakeoverRequest:
                            // The state can change between the check and the call, so TakeWeight
                            // may find the reading already taken.
                            try
                            {
                                activity.TakeWeight();
                            }
                            catch (InvalidOperationException)
                            {
                                // The reading was taken meanwhile.
                            }

                            break;
                        case LinearityTestState.AwaitingEmptyStability:
                            // Emptying the pan lets the test reach empty stability before its next
                            // step.
                            program.Instrument.LoadGram = 0m;
                            break;
                    }

                    return activity.State == LinearityTestState.ReadyToFinish;
                }, 20000);
                activity.Finish();
                // Finish continues asynchronously, so the result is read only once the state is
                // Finished.
                await Program.Until(() => activity.State == LinearityTestState.Finished);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                var record = program.Records.Last(typeof(LinearityAbsoluteTestActivity).FullName);
                // Each step's row is its number, nominal load and reading. SkipWhile finds the
                // step number, and Take(3) returns that row.
                Assert.Equal(new[] { "2", "50 g", "50.001 g" }, record.SkipWhile(text => text != "2").Take(3));
                Assert.Equal(new[] { "3", "100 g", "100.002 g" }, record.SkipWhile(text => text != "3").Take(3));
            }
        }

        /// <summary>
        /// The linearity differential test from the tests menu of both lines, 25 g on each preload step up to 100 g: the
        /// program tares each preload with the analyzer's zero (Z) and reads the tare back, and the test runs to its result
        /// and is recorded.
        /// </summary>
        [Theory]
        [InlineData("HX60")]
        [InlineData("HE60")]
        public async Task LinearityDifferential_TaresEachPreloadWithZ_PassesAndIsRecorded(string model)
        {
            using (var program = new Program(model))
            {
                program.Store.Devices.Single().DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 120m, D1 = 0.001m, UnitOfMeasure = "g" };
                program.Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
                {
                    ModelName = model,
                    Configuration = new ConfigurationWeighing { Capacity1 = 120m, D1 = 0.001m, UnitOfMeasure = "g", Linearity = new ConfigurationLinearity { ReferenceWeight = 25m, Tolerance = 0.003m, MaxCap = 100m } }
                });
                await program.ConnectAsync();
                var activity = await program.StartAsync<LinearityDifferentialTestActivity>();
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                // Drives the differential run with 25 g on each preload step up to the
                // specification's 100 g maximum load.
                await program.RunLinearityDifferentialAsync(activity, 25m);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                activity.Finish();
                // Awaiting the run after Finish lets the record be written before it is looked up.
                await run;
                var record = program.Records.Last(typeof(LinearityDifferentialTestActivity).FullName);
                // The last two texts of the record must be the result key and "Success".
                Assert.Equal(new[] { "Balance:TestResult", "Success" }, record.Skip(record.Count - 2));
            }
        }
    }
}
