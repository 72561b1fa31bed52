/*
 * Checks the rules of three checklist activities: a checklist finishes only when every item has an
 * answer, and a single failed answer makes the result Failed. Each test connects, starts its
 * activity through the Program fixture and answers items by ticking their options. Options are
 * found either by the Pass and Fail result names or by their position. The two dDrive tests call
 * StartAsync first if the activity is still waiting to be started.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    public class ChecklistTests
    {
        [Fact]
        public async Task DDriveVisualChecks_OneChecklistPerConnectedDrive_OneFailedItemFailsTheChecks()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Checklist.VisualChecks.DDrive.DDriveVisualChecksActivity>();
                // The guard lets the test run whether or not this checklist waits for an explicit
                // start before its items can be answered.
                if (activity.State == ChecklistActivityState.AwaitingStart)
                {
                    await activity.StartAsync();
                }

                // One dDrive is connected, so exactly one checklist is expected; Single fails if
                // the activity built none or more than one.
                var checklist = activity.ChecklistList.Single();
                Assert.Contains(checklist.Checklist, item => item.TextKey == "Aquarius:PistonRodHasNoDamage");
                foreach (var item in checklist.Checklist)
                {
                    item.Options.First(option => option.Name == Calralio.Balance.Properties.Text.ChecklistResultPass).IsChecked = true;
                }

                // The last item is switched from Pass to Fail. Pass is unticked before Fail is
                // ticked, so the item ends with only the failing answer ticked.
                var last = checklist.Checklist.Last().Options;
                last.First(option => option.Name == Calralio.Balance.Properties.Text.ChecklistResultPass).IsChecked = false;
                last.First(option => option.Name == Calralio.Balance.Properties.Text.ChecklistResultFail).IsChecked = true;
                await activity.Finish();

                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }

        [Fact]
        public async Task DDriveCleaning_AnItemWithoutAnswer_CannotFinish()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Checklist.Cleaning.DDrive.DDriveCleaningActivity>();
                if (activity.State == ChecklistActivityState.AwaitingStart)
                {
                    await activity.StartAsync();
                }

                // Skip(1) leaves the first item unanswered, which keeps the activity in Started
                // and makes Finish throw.
                foreach (var item in activity.ChecklistList.Single().Checklist.Skip(1))
                {
                    item.Options.First().IsChecked = true;
                }

                Assert.Equal(ChecklistActivityState.Started, activity.State);
                await Assert.ThrowsAsync<InvalidOperationException>(() => activity.Finish());
            }
        }

        [Fact]
        public async Task MainDeviceVisualChecks_FinishesOnlyWhenAllAreAnswered_OneFailedItemFailsTheChecks()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Checklist.VisualChecks.MainDevice.MainDeviceVisualChecksActivity>();
                var items = activity.ChecklistList.Single().Checklist.ToList();
                Assert.Contains(items, item => item.TextKey == "Aquarius:HousingHasNoDamage");
                // The first item again stays unanswered. Here the state to expect is
                // WaitingForCompletion, not Started as in the cleaning test.
                foreach (var item in items.Skip(1))
                {
                    item.Options.First().IsChecked = true;
                }

                Assert.Equal(ChecklistActivityState.WaitingForCompletion, activity.State);
                await Assert.ThrowsAsync<InvalidOperationException>(() => activity.Finish());
                // Answering the first item with its second option lets Finish complete. The result
                // is still expected to be Failed.
                items[0].Options.ElementAt(1).IsChecked = true;
                await activity.Finish();

                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }
    }
}
