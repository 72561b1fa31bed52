using System.Linq;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.LevelSensor;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.ServiceAdjustmentHistory;
using PRIRONOR.Calralio.Sics.Balance;
using PRIRONOR.Calralio.DSM.Arm.V1;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    public class AdjustmentTests
    {
        /// <summary>
        /// Run from its screen: the analyzer is switched out of service mode, its level sensor (reading 0.4° off when
        /// level) takes an inclined and then a level reading, restarts and reports the level analyzer as level.
        /// </summary>
        [Fact]
        public async Task LevelSensor_InclinedThenLevelReadingsFromItsScreen_ZeroTheSensorAndTheLeveledResultIsRecorded()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var (adjustment, screen) = await StartLevelSensorAdjustment(program);
                Assert.False(program.Instrument.ServiceMode);

                program.Instrument.TiltDegrees = 0m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => screen.State == LevelSensorAdjustmentState.InstrumentLeveled);
                adjustment.Checklist.Single().Options.First().IsChecked = true;
                await Program.Until(() =>
                {
                    screen.ProceedCommand.Execute();
                    return adjustment.State == LevelSensorAdjustmentState.Finished;
                });

                await Program.Until(() =>
                {
                    lock (program.Records.Texts)
                    {
                        return program.Records.Texts.Any(texts => texts[0] == typeof(LevelSensorAdjustmentActivity).FullName);
                    }
                });
                Assert.Contains("Balance:ChecklistResultPass", program.Records.Last(typeof(LevelSensorAdjustmentActivity).FullName));
            }
        }

        /// <summary>
        /// Left inclined, the sensor refuses the level reading: the adjustment ends busy and finishes without a record.
        /// </summary>
        [Fact]
        public async Task LevelSensor_AnalyzerStaysInclined_EndsInstrumentBusyWithoutRecord()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var (adjustment, screen) = await StartLevelSensorAdjustment(program);

                screen.ProceedCommand.Execute();
                await Program.Until(() => screen.State == LevelSensorAdjustmentState.InstrumentBusy, 15000);
                screen.ProceedCommand.Execute();

                Assert.Equal(LevelSensorAdjustmentState.Finished, adjustment.State);
                Assert.DoesNotContain(program.Records.Texts, texts => texts[0] == typeof(LevelSensorAdjustmentActivity).FullName);
            }
        }

        /// <summary>
        /// The three-point external service item takes the method from the analyzer's setting block 7 (0 as delivered: five
        /// points); the analyzer's adjustment ("XP0605") takes each of the operator's four weights, then the empty pan.
        /// </summary>
        [Fact]
        public async Task ServiceLinearity_RunsTheAnalyzersFivePointMethodWithTheOperatorsWeights()
        {
            using (var program = LinearitySpecified())
            {
                await program.ConnectAsync();
                var activity = await program.ActivateAsync<GeneralLinearityAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == LinearityState.WaitingForLoadingWeight);
                await program.LoadEachWeight(activity, 30m, LinearityState.WaitingForPlacingTestWeight, 60m, LinearityState.WaitingForPlacingHalfTestWeight,
                    90m, LinearityState.WaitingForRemovingWeight, 120m, LinearityState.WaitingForRemovingWeightTerminal, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(LinearityMethod.FivePointExternal, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.Success, activity.Result);
            }
        }

        /// <summary>
        /// The linearity adjustment's method (three points, external) is the one the analyzer is set to (block 7: 1); the
        /// analyzer's adjustment ("XP0605") takes the operator's two weights, then the empty pan.
        /// </summary>
        [Fact]
        public async Task LinearityAdjustment_RunsTheAnalyzersThreePointMethodWithTheOperatorsWeights()
        {
            using (var program = LinearitySpecified())
            {
                await program.ConnectAsync();
                program.Instrument.SettingBlocks[7] = 1;
                var activity = await program.ActivateAsync<Calralio.Balance.Adjustment.Linearity.LinearityAdjustmentActivity>();
                activity.SelectedMethod = LinearityMethod.ThreePointExternal;

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == LinearityState.WaitingForLoadingWeight);
                await program.LoadEachWeight(activity, 60m, LinearityState.WaitingForPlacingTestWeight, 120m, LinearityState.WaitingForPlacingHalfTestWeight, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(ExecutorResult.Success, activity.Result);
                // Two weights of half the capacity.
                Assert.Equal(new[] { 60m, 60m }, activity.Steps.Where(step => step.TestWeight.Gram > 0).Select(step => step.TestWeight.Gram));
            }
        }

        /// <summary>
        /// The standard adjustment from its menu item, its screen made as the shell makes it: Start with DSM's reference
        /// weight on the pan, the analyzer adjusts with it ("XP0603"), and Finish writes the record.
        /// </summary>
        [Fact]
        public async Task StandardAdjustment_AdjustsWithTheReferenceWeightOnThePanAndRecordsIt()
        {
            using (var program = new Program())
            {
                program.Store.Devices.Single().DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 120m, D1 = 0.001m, UnitOfMeasure = "g" };
                program.Store.WeighingConfigurations.Add(new ModelWeighingConfiguration { ModelName = "HX60",
                    Configuration = new ConfigurationWeighing { UnitOfMeasure = "g", Sensitivity = new ConfigurationSensitivity { ReferenceWeight = 50m, Tolerance = 0.003m, WeightClass = "F1" } } });
                program.Instrument.SensitivityError = 0.001m;
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.ActivateAsync<Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivity>();
                var screen = (Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivityViewModel)screens[activity];

                program.Instrument.LoadGram = 50m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);
                screen.ProceedCommand.Execute();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains("XP0603 50", program.Instrument.ReceivedLines);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                await Program.Until(() =>
                {
                    lock (program.Records.Texts)
                    {
                        return program.Records.Texts.Any(texts => texts[0] == activity.GetType().FullName);
                    }
                });
            }
        }

        /// <summary>
        /// The internal service sensitivity adjustment from its menu item on an HE analyzer in service mode, its screen made
        /// as the shell's view model locator makes it: Start, the analyzer adjusts with its built-in weight ("XP0602") and adds
        /// the adjustment to its history, and Finish writes the record; then the service adjustment history from its menu item
        /// lists it (the history's own screen holds a WPF view, which Mono lacks, so no screens are made for every activity).
        /// </summary>
        [Fact]
        public async Task InternalServiceSensitivityAdjustment_AdjustsWithTheBuiltInWeightAndRecordsIt()
        {
            using (var program = new Program("HE60"))
            {
                program.Instrument.SensitivityError = 0.0001m;
                await program.ConnectAsync();
                var activity = await program.ActivateAsync<Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivity>();
                var screen = (Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivityViewModel)program.Core.RetrieveInstance<IViewModel>(
                    activity.GetType().FullName + "ViewModel", "activity", activity);

                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == Calralio.Balance.BaseClasses.Sensitivity.Adjustment.SensitivityAdjustmentState.ReadyToFinish);
                screen.ProceedCommand.Execute();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(new[] { "1 internal 0.020" }, program.Instrument.AdjustmentHistory);
                await Program.Until(() =>
                {
                    lock (program.Records.Texts)
                    {
                        return program.Records.Texts.Any(texts => texts[0] == activity.GetType().FullName);
                    }
                });

                var item = (AdjustmentHistoryItem)(await program.ActivateAsync<ServiceAdjustmentHistoryActivity>()).HistoryItems.Single();
                Assert.Equal(AdjustmentType.InternalTestweight, item.Type);
                Assert.Equal(program.Instrument.InternalWeightGram, item.ReferenceWeight.Gram);
                Assert.Equal(0.0001m, item.Deviation);
            }
        }

        /// <summary>
        /// An analyzer whose linearity specification DSM holds.
        /// </summary>
        private static Program LinearitySpecified()
        {
            var program = new Program();
            program.Store.Devices.Single().DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 120m, D1 = 0.001m, UnitOfMeasure = "g" };
            program.Store.WeighingConfigurations.Add(new ModelWeighingConfiguration { ModelName = "HX60",
                Configuration = new ConfigurationWeighing { UnitOfMeasure = "g", Linearity = new ConfigurationLinearity { ReferenceWeight = 60m, Tolerance = 0.003m, MaxCap = 120m } } });
            return program;
        }

        /// <summary>
        /// Started from the menu with its screen, up to the point where the sensor has its inclined reading and awaits
        /// the level one.
        /// </summary>
        private static async Task<(LevelSensorAdjustmentActivity, LevelSensorAdjustmentActivityViewModel)> StartLevelSensorAdjustment(Program program)
        {
            var adjustment = await program.ActivateAsync<LevelSensorAdjustmentActivity>();
            // As the shell's view model locator finds it.
            var screen = (LevelSensorAdjustmentActivityViewModel)program.Core.RetrieveInstance<IViewModel>(
                typeof(LevelSensorAdjustmentActivity).FullName + "ViewModel", "activity", adjustment);
            await Program.Until(() => screen.State == LevelSensorAdjustmentState.AwaitingStart);
            screen.ProceedCommand.Execute();
            await Program.Until(() => screen.State == LevelSensorAdjustmentState.AwaitingInclineInstrument);
            program.Instrument.TiltDegrees = 2m;
            screen.ProceedCommand.Execute();
            await Program.Until(() => screen.State == LevelSensorAdjustmentState.AwaitingLevelInstrument);
            return (adjustment, screen);
        }
    }
}
