/*
 * Checks that the R&D hoover screen offers its start once the activity has read its parameters.
 * All collaborators are Fake objects, and only the hoover core and the connected core state answer
 * with real data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Diagnostics.Hoover;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// The R and D hoover recording on its screen, with the balance and the hoover core answering as fakes.
    /// </summary>
    public class HooverTests
    {
        [Fact]
        public async Task RdHooverAwaitingItsStartOffersStart()
        {
            // An empty table makes every member return its default or a completed task.
            var none = new Dictionary<string, Func<object[], object>>();
            var hooverCore = Fake<IHooverCore>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetHooverParamsFromBalanceAsync"] = a => Task.FromResult<IReadOnlyList<string>>(new[] { "XP0000", "50", "4", "8", "1", "0.1" }),
            });
            var activity = new RdHooverActivity(Fake<IModularBalance>.Create(none), Fake<IBalanceModeManager>.Create(none), hooverCore,
                Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_CoreState"] = a => CoreState.Connected }), Fake<IBuiltInWeights>.Create(none));
            var viewModel = new RdHooverActivityViewModel(activity, Fake<IEventNotifier>.Create(none), Fake<IMediaManager>.Create(none));

            // InitializeAsync runs before ActivateAsync, in the same order the other activity
            // tests use.
            await activity.InitializeAsync();
            await activity.ActivateAsync();

            Assert.Equal(HooverActivityState.AwaitingStart, activity.State);
            // After activation in AwaitingStart, the view model enables input and lets Proceed
            // run.
            Assert.True(viewModel.InputEnabled);
            Assert.True(viewModel.ProceedCommand.CanExecute());
        }
    }
}
