using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.ParameterCheck;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.VisualChecksAndCleaning;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Tests
{
    public class ChecklistTests
    {
        [Fact]
        public async Task VisualChecks_ReleasesTheInstrumentForCleaningAndReconnectsItOnFinish()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<VisualChecksAndCleaningActivity>();
                Assert.Equal(CoreState.Disconnected, program.Core.CoreState);
                Assert.Equal(ChecklistActivityState.NotAllChecked, activity.State);

                foreach (var item in activity.ChecklistTables.SelectMany(table => table.Checklist))
                {
                    item.Options[0].IsChecked = true;
                }

                Assert.Equal(ChecklistActivityState.ReadyForCompletion, activity.State);
                await activity.Finish();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(CoreState.Connected, program.Core.CoreState);
            }
        }

        [Fact]
        public async Task ParameterCheck_PowerUpNotOk_AsksForTheInstrumentToBeRestartedBeforeItCanFinish()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ParameterCheckActivity>();
                // It watches the instrument restart on the USB.
                Assert.IsType<SevenDirectDeviceCommunication>(typeof(ChecklistBaseActivity)
                    .GetProperty("DeviceCommunication", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(activity));
                var items = activity.ChecklistTables.Single().Checklist.ToList();
                foreach (var item in items.Skip(1))
                {
                    item.Options[0].IsChecked = true;
                }

                // A): the instrument showed errors while powering up.
                items[0].Options[1].IsChecked = true;

                Assert.Equal(ChecklistActivityState.AskForRestartState, activity.State);
                await Assert.ThrowsAsync<InvalidOperationException>(() => activity.Finish());
            }
        }
    }
}
