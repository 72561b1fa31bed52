/*
 * Steps the level sensor adjustment, with and without a draft shield, on an XP205 program. Each
 * step calls Proceed and then reads the state, and the instrument's tilt is changed between the
 * inclined and the level reading. The first test runs on through the post-adjustment reading to
 * its record and a line sent to the instrument. The second leaves the tilt unchanged, so the
 * activity ends busy and starts no record.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensor;
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensor.WithDraftShield;
using PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class LevelSensorTests
    {
        [Fact]
        public async Task LevelSensorWithDraftShield_TakesTheInclinedAndTheLevelReadingAndThenShowsTheBalanceLevel()
        {
            using (var program = new Program("XP205"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<LevelSensorAdjustmentWithDraftShieldActivity>();
                // Proceed is called only once the activity waits at AwaitingStart, with the longer
                // wait of 30 passed to Until.
                await Program.Until(() => activity.State == LevelSensorAdjustmentState.AwaitingStart, 30);

                await activity.Proceed();
                Assert.Equal(LevelSensorAdjustmentState.AwaitingInclineInstrument, activity.State);
                // A tilt of 1 is set before the inclined reading and 0 before the level one, so
                // the two readings differ.
                program.Instrument.TiltDegrees = 1m;
                await activity.Proceed();
                Assert.Equal(LevelSensorAdjustmentState.AwaitingLevelInstrument, activity.State);
                program.Instrument.TiltDegrees = 0m;
                await activity.Proceed();
                Assert.Equal(LevelSensorAdjustmentState.InstrumentInclinationAdjusted, activity.State);

                // The post-adjustment run is started without awaiting. It waits at
                // InstrumentLeveled until the first option of the single checklist item is
                // checked.
                var reading = activity.StartPostAdjustmentAsync();
                await Program.Until(() => activity.State == LevelSensorAdjustmentState.InstrumentLeveled);
                activity.Checklist.Single().Options.First().IsChecked = true;
                await Program.Until(() =>
                {
                    // Proceed is waited on inside the polling check and repeated until the state
                    // is Finished.
                    activity.Proceed().Wait();
                    return activity.State == LevelSensorAdjustmentState.Finished;
                });
                await reading;

                // The exact line "XP0609 240" must be among the lines the instrument received.
                Assert.Contains("XP0609 240", program.Instrument.ReceivedLines);
                Assert.Equal(typeof(LevelSensorAdjustmentWithDraftShieldActivity).FullName, program.Records.Types.Single());
            }
        }

        [Fact]
        public async Task LevelSensor_BalanceNotInclinedBetweenTheReadings_EndsBusyWithoutARecord()
        {
            using (var program = new Program("XP205"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<LevelSensorAdjustmentActivity>();
                await Program.Until(() => activity.State == LevelSensorAdjustmentState.AwaitingStart, 30);

                await activity.Proceed();
                // The tilt is never changed, so the level reading equals the inclined one. The
                // activity turns to InstrumentBusy, then to Finished on the next Proceed, without
                // starting a record.
                await activity.Proceed();
                Assert.Equal(LevelSensorAdjustmentState.AwaitingLevelInstrument, activity.State);
                await activity.Proceed();
                Assert.Equal(LevelSensorAdjustmentState.InstrumentBusy, activity.State);
                await activity.Proceed();

                Assert.Equal(LevelSensorAdjustmentState.Finished, activity.State);
                Assert.Empty(program.Records.Types);
            }
        }
    }
}
