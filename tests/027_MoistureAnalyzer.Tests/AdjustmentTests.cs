using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.LevelSensor;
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
