/*
 * Runs the OEM weighing tests against test specifications held in the program's store. Before
 * connecting, each test sets the device's weighing data and adds a model weighing configuration,
 * and it adds a record processor. It then drives the test activity through its states, either
 * directly or through the screens the program makes, as the shell does. Last it checks the result,
 * the commands the instrument received and the final record texts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Tests.Harness;
using Xunit;

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    public class TestTests
    {
        /// <summary>
        /// The points of the module's DSM specification, each weighed without and with the built-in weight, released on
        /// stability (no stabilization timer).
        /// </summary>
        [Fact]
        public async Task SeldevexInternalRepeatability_WeighsEachPointWithAndWithoutTheBuiltInWeight_PassesAndIsRecorded()
        {
            using (var program = new Program("SELDEVEX"))
            {
                // Single needs the one device the program's constructor adds. It gets 220 g
                // capacity and 1 mg readability.
                program.Store.Devices.Single().DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g" };
                // The repeatability specification asks for 2 points with the 200 g reference
                // weight and a 2 mg tolerance.
                program.Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
                {
                    ModelName = "SELDEVEX",
                    Configuration = new ConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g", Repeatability = new ConfigurationRepeatability { ReferenceWeight = 200m, Tolerance = 0.002m, Points = 2 } }
                });
                var records = new RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(InternalRepeatabilityTestActivity).FullName);
                var activity = (InternalRepeatabilityTestActivity)await program.Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity);
                // Activation stops at the settings confirmation, so ConfirmSettings comes before
                // StartAsync.
                Assert.Equal(RepeatabilityState.AwaitingSettingsConfirmation, activity.State);

                activity.ConfirmSettings();
                // The run is not awaited yet, so the polling below can answer the pan-empty
                // prompts while it runs.
                var run = activity.StartAsync();
                // Each poll confirms an empty pan whenever asked. The wait ends at ReadyToFinish
                // and fails after the five-second default.
                await Program.Until(() =>
                {
                    if (activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation)
                    {
                        activity.ConfirmPanEmpty();
                    }

                    return activity.State == RepeatabilityState.ReadyToFinish;
                });
                // Finish lets the pending run complete; it is awaited only afterwards.
                activity.Finish();
                await run;

                Assert.Equal(ExecutorResult.Ok, activity.Result);
                // XP2300 1 is sent once for each of the 2 points, and the last XP2300 command sent
                // must be XP2300 0.
                Assert.Equal(2, program.Instrument.ReceivedLines.Count(line => line == "XP2300 1"));
                Assert.Equal("XP2300 0", program.Instrument.ReceivedLines.Last(line => line.StartsWith("XP2300 ")));
                var record = records.Texts.Last(texts => texts[0] == typeof(InternalRepeatabilityTestActivity).FullName);
                Assert.Equal(new[] { "Balance:NumberOfTests", "2" }, record.SkipWhile(text => text != "Balance:NumberOfTests").Take(2));
                // The record ends with the test result label and its value, so only the last two
                // texts are compared.
                Assert.Equal(new[] { "Balance:TestResult", "Passed" }, record.Skip(record.Count - 2));
            }
        }

        /// <summary>
        /// The 50 g test weight read on each preload step up to 200 g, the one on the 50 g preload 1 mg heavy: the
        /// deviation it leaves is beyond the tolerance, and the test fails.
        /// </summary>
        [Fact]
        public async Task LinearityDifferential_WithATestWeightOutOfToleranceOnOneStep_FailsAndIsRecorded()
        {
            using (var program = new Program("PBK"))
            {
                // PBK gets 0.1 mg readability, a 50 g reference weight, a 0.2 mg tolerance and a
                // maximum capacity of 200 g for the preloads.
                program.Store.Devices.Single().DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" };
                program.Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
                {
                    ModelName = "PBK",
                    Configuration = new ConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g", Linearity = new ConfigurationLinearity { ReferenceWeight = 50m, Tolerance = 0.0002m, MaxCap = 200m } }
                });
                var records = new RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var activity = await program.StartAsync<LinearityDifferentialTestActivity>();
                // Here StartAsync is called before ConfirmSettings, unlike in the repeatability
                // test. The run is awaited only after Finish.
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                // The callback returns the test weight read on a preload: 50.001 g on the 50 g
                // preload and 50 g on every other preload.
                await program.RunLinearityDifferentialAsync(activity, 50m, preload => preload == 50m ? 50.001m : 50m);

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                // There are four measurements, with the heavy reading second.
                Assert.Equal(new[] { 50m, 50.001m, 50m, 50m }, activity.LinTestResult.TestMeasurements.Select(m => m.TestWeight.Gram));
                // The activity reports a deviation of 0.5 mg, beyond the 0.2 mg tolerance, which
                // gives the Failed result.
                Assert.Equal(0.0005m, activity.LinTestResult.LinearityDeviation.Gram);
                activity.Finish();
                await run;
                var record = records.Texts.Last(texts => texts[0] == typeof(LinearityDifferentialTestActivity).FullName);
                Assert.Equal(new[] { "Balance:TestResult", "Failed" }, record.Skip(record.Count - 2));
            }
        }

        /// <summary>
        /// From the PBK menu with its screen made as the shell makes it: Start on the empty pan, DSM's reference weight
        /// (100 g) placed and taken with Next, and Finish writes the record.
        /// </summary>
        [Fact]
        public Task PbkExternalSensitivityTestFromTheMenu_RunsOnItsScreenAndIsRecorded()
        {
            return ExternalSensitivityTestFromTheMenu_RunsOnItsScreenAndIsRecorded<PBK.Test.Sensitivity.External.ExternalSensitivityTestActivity>("PBK");
        }

        /// <summary>
        /// The SELDEVEX screen allows Start, Next and Finish in its own state names, each pressed only once it is enabled.
        /// </summary>
        [Fact]
        public Task SeldevexExternalSensitivityTestFromTheMenu_StartsOnItsScreenAndIsRecorded()
        {
            return ExternalSensitivityTestFromTheMenu_RunsOnItsScreenAndIsRecorded<SELDEVEX.Test.Sensitivity.External.ExternalSensitivityTestActivity>("SELDEVEX");
        }

        /// <summary>
        /// Shared by both sensitivity tests. The model's specification gets a 100 g reference
        /// weight, a 3 mg tolerance and weight class F1. The screens are made before the activity
        /// starts, so screens[activity] finds its view model. DoStepAsync then works the test
        /// through that screen's commands until the state reaches Finished.
        /// </summary>
        private static async Task ExternalSensitivityTestFromTheMenu_RunsOnItsScreenAndIsRecorded<T>(string model) where T : SensitivityTestBaseActivity
        {
            using (var program = new Program(model))
            {
                program.Store.Devices.Single().DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g" };
                program.Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
                {
                    ModelName = model,
                    Configuration = new ConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g", Sensitivity = new ConfigurationSensitivity { ReferenceWeight = 100m, Tolerance = 0.003m, WeightClass = "F1" } }
                });
                var records = new RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                // StartAsync<T> activates the menu item whose type is T, so T must be an activity
                // the model's menu lists.
                var activity = await program.StartAsync<T>();

                await program.DoStepAsync(activity, screens[activity]);
                await Program.Until(() => activity.State == SensitivityState.Finished);

                // The test weight must equal the reference weight from the store, not a default.
                Assert.Equal(100m, activity.TestWeight.Gram);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // The record can arrive after the state changes, so the test polls for one whose
                // first text is the activity's own type name.
                await Program.Until(() => records.Texts.Any(texts => texts[0] == activity.GetType().FullName));
            }
        }
    }
}
