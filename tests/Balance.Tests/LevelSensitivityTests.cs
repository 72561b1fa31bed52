/*
 * Runs the level sensitivity adjustment through its view model until the original position is
 * reached. It supplies load changes by switching the weight the fake provider reports, and presses
 * Proceed on the steps that need it. The instruction shown in each position's load state is
 * collected and compared with the texts expected for the five pan positions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using Xunit;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// The level sensitivity adjustment's screen, driven through its Proceed button round the five positions of the
    /// pan with the test load put on and taken off as each step asks.
    /// </summary>
    public class LevelSensitivityTests
    {
        [Fact]
        public async Task EachPositionAsksForTheTestLoadOnItsOwnPan()
        {
            // The closure reads load on every GetCurrentWeight call, so setting it in the loop
            // changes what the balance reports.
            decimal load = 0m;
            // The specification's reference weight is 200 with 4 decimals; the loop puts on 100.
            var specification = Fake<ISensitivitySpecification>.Create(new Dictionary<string, Func<object[], object>> { ["get_ReferenceWeight"] = a => new Weight(200m, 4) });
            var activity = new LevelSensitivityAdjustmentActivity(
                Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>> { ["GetDisplayUnitAsync"] = a => Task.FromResult(Unit.Gram) }),
                Fake<ITestSpecificationProvider>.Create(new Dictionary<string, Func<object[], object>> { ["GetSensitivitySpecification"] = a => Task.FromResult(specification) }),
                Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_CoreState"] = a => CoreState.Connected }),
                new RecordSpy(),
                Fake<IWeightProvider>.Create(new Dictionary<string, Func<object[], object>>
                {
                    ["GetCurrentWeight"] = a => Task.FromResult<IWeightSample>(new WeightSample(new Weight(load, 4), LoadRange.WeighingRange, true, Unit.Gram)),
                }));
            var screen = new LevelSensitivityAdjustmentActivityViewModel(activity, Fake<IEventNotifier>.Create(new Dictionary<string, Func<object[], object>>()),
                Fake<IMediaManager>.Create(new Dictionary<string, Func<object[], object>>()));
            await activity.InitializeAsync();

            var instructions = new HashSet<string>();
            screen.ProceedCommand.Execute();
            // Polls up to 300 times at 100 ms intervals, about 30 seconds, until the final turn
            // step is reached.
            for (var i = 0; i < 300 && activity.State != LevelSensitivityAdjustmentState.TurnRightScrewOneHalfCounterClockwiseOrigPos; i++)
            {
                string state = activity.State.ToString();
                if (state.EndsWith("_Load"))
                {
                    // The instruction is captured before the load is set. The set keeps one entry
                    // per distinct text, because the same state is seen on several passes.
                    instructions.Add(state + ": " + screen.Instruction.Text);
                    load = 100m;
                }
                else if (state.EndsWith("_Unload"))
                {
                    // Taking the load off lets the activity move on from an unload step.
                    load = 0m;
                }
                else if (state.StartsWith("Turn") || activity.State == LevelSensitivityAdjustmentState.EmptyThePan)
                {
                    screen.ProceedCommand.Execute();
                }
                await Task.Delay(100);
            }
            // Cancelling stops the activity, since the loop ends before the adjustment completes.
            await activity.CancelAsync();

            // Once the load is on, a step may show that it waits for stability; before that it asks for the load.
            Assert.Superset(new HashSet<string>
            {
                "Awaiting_WeightCenter_Load: " + Text.PlacetestloadCenterpan,
                "Awaiting_WeightLeftRear_Load: " + Text.PlacetestloadLeftrearpan,
                "Awaiting_WeightLeftFront_Load: " + Text.PlacetestloadLeftfrontpan,
                "Awaiting_WeightRightRear_Load: " + Text.PlacetestloadRightrearpan,
                "Awaiting_WeightRightFront_Load: " + Text.PlacetestloadRightfrontpan,
            }, instructions);
        }
    }
}
