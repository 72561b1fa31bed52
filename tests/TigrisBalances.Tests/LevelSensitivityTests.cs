/*
 * Drives the level-sensitivity adjustment of a window balance and of a load cell balance through a
 * connected program. It plays the technician's part by setting the instrument's load and calling
 * Proceed as the activity's state name asks. RoundAsync is the shared loop. Each test starts the
 * activity's StartAsync run without awaiting it and lets RoundAsync step it to a chosen state. It
 * then proceeds once more and awaits the run before checking the weights and the records kept by
 * the RecordSpy.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;
using Xunit;
using WindowLevelSensitivity = PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentActivity;
using LoadCellLevelSensitivity = PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Adjustment.LevelSensitivityAdjustment.LevelSensitivityAdjustmentActivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class LevelSensitivityTests
    {
        /// <summary>
        /// Goes round the five positions as the technician does: the pan emptied, the weight put on and taken off at
        /// each position (the load the caller gives for that position's state), the screws turned, until the state given.
        /// </summary>
        private static async Task RoundAsync(Program program, LevelSensitivityAdjustmentActivity activity, System.Func<string, decimal> load, LevelSensitivityAdjustmentState end)
        {
            await Program.Until(() =>
            {
                // The state is matched by its name's suffix or prefix, so one loop serves every
                // position. A state ending in _Load gets the load the caller picks for that state
                // name, and one ending in _Unload gets an empty pan.
                string state = activity.State.ToString();
                if (state.EndsWith("_Load"))
                {
                    program.Instrument.LoadGram = load(state);
                }
                else if (state.EndsWith("_Unload"))
                {
                    program.Instrument.LoadGram = 0m;
                }
                else if (activity.State != end && (state.StartsWith("Turn") || activity.State == LevelSensitivityAdjustmentState.EmptyThePan))
                {
                    // Proceed is called only on EmptyThePan and on the Turn states, and never on
                    // the end state. The loop therefore halts there and leaves the next Proceed to
                    // the test.
                    activity.Proceed();
                }

                return activity.State == end;
            }, 60);
        }

        [Fact]
        public async Task WindowLevelSensitivity_WeighsHalfTheSensitivityWeightAtFivePlaces_AHeavierCornerAsksForTheScrewsAndStartsAgain()
        {
            using (var program = new Program("AX1006"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowLevelSensitivity>();
                Assert.Equal(100m, activity.ReferenceWeight.Gram);
                var run = activity.StartAsync();

                // Only states whose names contain LeftRear read 100.01 g against the 100 g
                // reference weight. That corner weighs heavier, so the first round stops at
                // TurnIdentifiedScrews instead of BalanceLeveled.
                await RoundAsync(program, activity, state => state.Contains("LeftRear") ? 100.01m : 100m, LevelSensitivityAdjustmentState.TurnIdentifiedScrews);
                Assert.Equal(100.01m, activity.WeightLeftRear.Gram);
                // Proceeding from the screw step clears the stored corner weights, as
                // WeightLeftRear turning null shows, and a new round of all five positions
                // follows.
                activity.Proceed();
                Assert.Null(activity.WeightLeftRear);

                // With every position at 100 g, the second round reaches BalanceLeveled.
                await RoundAsync(program, activity, state => 100m, LevelSensitivityAdjustmentState.BalanceLeveled);
                activity.Proceed();
                await run;

                // All five weights come from the second round, each 100 g. Both rounds together
                // still make one record, finished once.
                Assert.Equal(new[] { 100m, 100m, 100m, 100m, 100m }, new[] { activity.WeightCenter, activity.WeightLeftRear, activity.WeightLeftFront, activity.WeightRightRear, activity.WeightRightFront }.Select(w => w.Gram));
                Assert.Equal(typeof(WindowLevelSensitivity).FullName, program.Records.Types.Single());
                Assert.Equal(1, program.Records.Finished);
            }
        }

        [Fact]
        public async Task LoadCellLevelSensitivity_WithATerminal_ReadsTheWeightsThroughTheTerminal()
        {
            using (var program = new Program("WXSS205"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<LoadCellLevelSensitivity>();
                var run = activity.StartAsync();

                // Every position reads 100 g, so the single round ends at BalanceLeveled.
                await RoundAsync(program, activity, state => 100m, LevelSensitivityAdjustmentState.BalanceLeveled);
                activity.Proceed();
                await run;

                Assert.Equal(100m, activity.WeightRightFront.Gram);
                // On this model, which has a terminal, the weights are asked for with SIU and
                // plain SI is never sent. ReceivedLines is checked by whole lines, so SIU does not
                // count as SI.
                Assert.Contains("SIU", program.Instrument.ReceivedLines);
                Assert.DoesNotContain("SI", program.Instrument.ReceivedLines);
                Assert.Equal(typeof(LoadCellLevelSensitivity).FullName, program.Records.Types.Single());
            }
        }

        [Fact]
        public async Task WindowLevelSensitivity_ALevelBalance_CompletesTheActivitySuccessfully()
        {
            using (var program = new Program("AX1006"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowLevelSensitivity>();
                bool completed = false;
                // The Completed event is caught apart from Result, so the test shows that both
                // report the successful end.
                activity.Completed += (s, e) => completed = true;
                var run = activity.StartAsync();

                await RoundAsync(program, activity, state => 100m, LevelSensitivityAdjustmentState.BalanceLeveled);
                activity.Proceed();
                await run;

                Assert.True(completed);
                Assert.Equal(ExecutorResult.Success, activity.Result);
            }
        }
    }
}
