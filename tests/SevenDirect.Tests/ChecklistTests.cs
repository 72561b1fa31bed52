using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.ParameterCheck;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.ParameterCheck;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.VisualChecksAndCleaning;
using PRIRONOR.Calralio.Core.Record;
using PRIRONOR.Calralio.Record;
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

        /// <summary>
        /// Visual checks from the menu item on the screen the shell makes: two rows ticked, Reset confirmed (the screen is
        /// told of the new rows), then every row the tables now hold answered; the screen's Finish ends the checklist
        /// Passed with its record.
        /// </summary>
        [Fact]
        public async Task VisualChecks_AnsweredAfterReset_TheScreensFinishEndsItPassedWithItsRecord()
        {
            using (var program = new Program())
            {
                var records = new RecordTypes();
                ((RecordService)program.Container.GetInstance<IRecordService>()).AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<VisualChecksAndCleaningActivity>();
                var screen = (VisualChecksAndCleaningActivityViewModel)screens[activity];
                screen.CancelConfirmationRequest.Raised += (sender, e) => { ((Prism.Interactivity.InteractionRequest.IConfirmation)e.Context).Confirmed = true; e.Callback(); };
                foreach (var item in activity.ChecklistTables.SelectMany(table => table.Checklist).Take(2))
                {
                    item.Options[0].IsChecked = true;
                }

                var told = false;
                screen.ChecklistTables.First().PropertyChanged += (sender, e) => told |= e.PropertyName == "Checklist";
                screen.ResetCommand.Execute();
                Assert.True(told);
                foreach (var item in activity.ChecklistTables.SelectMany(table => table.Checklist))
                {
                    item.Options[0].IsChecked = true;
                }

                Assert.True(screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();
                for (int wait = 0; wait < 500 && activity.State != ChecklistActivityState.Finished; wait++)
                {
                    await Task.Delay(20);
                }

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains(typeof(VisualChecksAndCleaningActivity).FullName, records);
            }
        }

        /// <summary>
        /// Parameter check from the menu item on the screen the shell makes: with a row open Finish is not offered; with
        /// the last row, D), answered Not ok, the screen's Finish ends it not Passed with its record.
        /// </summary>
        [Fact]
        public async Task ParameterCheck_ARowOpenThenOneNotOk_FinishIsHeldBackThenEndsItFailedWithItsRecord()
        {
            using (var program = new Program())
            {
                var records = new RecordTypes();
                ((RecordService)program.Container.GetInstance<IRecordService>()).AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<ParameterCheckActivity>();
                var screen = (ParameterCheckActivityViewModel)screens[activity];
                var items = activity.ChecklistTables.Single().Checklist.ToList();
                foreach (var item in items.Where(item => item.Identifier != "ParameterCheckChecklist4"))
                {
                    item.Options[0].IsChecked = true;
                }

                Assert.False(screen.ProceedCommand.CanExecute());
                // D) Date and time: not set correctly.
                items.Single(item => item.Identifier == "ParameterCheckChecklist4").Options[1].IsChecked = true;
                Assert.True(screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();
                for (int wait = 0; wait < 500 && activity.State != ChecklistActivityState.Finished; wait++)
                {
                    await Task.Delay(20);
                }

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Contains(typeof(ParameterCheckActivity).FullName, records);
            }
        }

        /// <summary>
        /// Parameter check from the menu item on the screen the shell makes, A) answered Not ok: it asks for the instrument to
        /// be restarted and offers no Finish until the second power-up is counted (this machine has no USB, so the test
        /// counts them as the activity's worker does); then the screen's Finish ends it Failed with its record.
        /// </summary>
        [Fact]
        public async Task ParameterCheck_PowerUpNotOk_AsksForTwoRestartsThenTheScreensFinishEndsItFailedWithItsRecord()
        {
            using (var program = new Program())
            {
                var records = new RecordTypes();
                ((RecordService)program.Container.GetInstance<IRecordService>()).AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<ParameterCheckActivity>();
                var screen = (ParameterCheckActivityViewModel)screens[activity];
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
                for (int powerUps = 1; powerUps <= 2; powerUps++)
                {
                    Assert.Equal(ChecklistActivityState.AskForRestartState, activity.State);
                    Assert.False(screen.ProceedCommand.CanExecute());
                    typeof(ParameterCheckBaseActivity).GetField("_deviceDetectedCounter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(activity, powerUps);
                    typeof(ParameterCheckBaseActivity).GetMethod("Item_PropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(activity, new object[] { activity, null });
                }

                Assert.True(screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();
                for (int wait = 0; wait < 500 && activity.State != ChecklistActivityState.Finished; wait++)
                {
                    await Task.Delay(20);
                }

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Contains(typeof(ParameterCheckActivity).FullName, records);
            }
        }

        /// <summary>
        /// The types of the records the program writes.
        /// </summary>
        private sealed class RecordTypes : List<string>, IRecordProcessor
        {
            public Task ProcessAsync(Record.Record record, string deviceSerialNumber)
            {
                Add(record.Type);
                return Task.FromResult(0);
            }
        }
    }
}
