using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Cleaning;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.VisualInspection;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Core.Record;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Tests
{
    public class ChecklistTests
    {
        /// <summary>
        /// The preventive-maintenance preparation asks for its own right (ServiceDocument115), not the
        /// functional tests' one, and lists its own steps.
        /// </summary>
        [Fact]
        public async Task PmPreparation_NeedsThePreventiveMaintenanceRightAndListsItsSteps()
        {
            using (var program = new Program())
            {
                program.Store.RightsManagementData["T1"] = program.Store.RightsManagementData["T1"]
                    .Replace("<ServiceDocument116>True</ServiceDocument116>", "<ServiceDocument116>False</ServiceDocument116><ServiceDocument115>True</ServiceDocument115>");
                await program.ConnectAsync();
                var activity = await program.StartAsync<PmPreparationActivity>();

                Assert.False(activity.HasNoUserRights);
                Assert.Equal(new[] { "TalkToCustomer", "InformTheCustomer", "PrepareWearParts", "EnsureCleaningServicePrepared" },
                    activity.Checklist.Select(item => item.Identifier).ToArray());
            }
        }

        /// <summary>
        /// A Pro without KF or PX board: the visual inspection keeps the housing arm, sample rack and
        /// titration head checks, drops the board-specific ones and letters the rest without gaps.
        /// </summary>
        [Fact]
        public async Task VisualInspection_ListsTheChecksOfAnInstrumentWithoutBoards()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<VisualInspectionActivity>();

                var items = activity.Checklist.Skip(5).ToArray();
                Assert.Equal(new[] { "InspectHousingArm", "InspectRubberFeet", "InspectTightScrews", "InspectPowerButton", "InspectStatusLed", "InspectSampleRack", "InspectPeripheralsWithTubes", "InspectTitrationHead" },
                    items.Select(item => item.Identifier).ToArray());
                Assert.Equal("M)", items.Last().Index);
            }
        }

        /// <summary>
        /// The visual inspection from its menu item, its screen made as the shell makes it: with every item answered on the
        /// screen, the screen's Finish ends the inspection with its result and writes its record.
        /// </summary>
        [Fact]
        public async Task VisualInspection_EveryItemAnswered_TheScreensFinishEndsItWithItsResultAndRecord()
        {
            using (var program = new Program())
            {
                var records = new RecordTypes();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<VisualInspectionActivity>();
                var screen = (VisualInspectionActivityViewModel)screens[activity];

                screen.CheckAllCommand.Execute(screen.ChecklistOptions.First(option => option.RelatedResult == ExecutorResult.Passed));
                Assert.True(screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();

                Assert.Equal(ChecklistActivityState.Finished, activity.State);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains(typeof(VisualInspectionActivity).FullName, records);
            }
        }

        /// <summary>
        /// The cleaning from its menu item, its screen made as the shell makes it: the screen's Proceed starts it and,
        /// with every step done, finishes it with its record.
        /// </summary>
        [Fact]
        public async Task Cleaning_EveryStepDone_TheScreensProceedFinishesIt()
        {
            using (var program = new Program())
            {
                var records = new RecordTypes();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<CleaningActivity>();
                var screen = (CleaningActivityViewModel)screens[activity];

                screen.ProceedCommand.Execute();
                for (int i = 0; i < 300 && activity.State != ChecklistActivityState.Started; i++) await Task.Delay(100);
                screen.CheckAllCommand.Execute(screen.ChecklistOptions.First());
                Assert.True(screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();
                for (int i = 0; i < 300 && activity.State != ChecklistActivityState.Finished; i++) await Task.Delay(100);

                Assert.Equal(ChecklistActivityState.Finished, activity.State);
                Assert.Contains(typeof(CleaningActivity).FullName, records);
            }
        }

        /// <summary>
        /// Every entry of the checklists menu starts on its own, as the shell's menu starts it; the screens that read
        /// the parts from a workflow's maintenance report are not offered there.
        /// </summary>
        [Fact]
        public async Task ChecklistsMenu_EveryEntryStartsOnItsOwn()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var items = program.Core.Context.DeviceInfo.Groups.Single(group => group.DisplayName == "Balance:ChecklistsMenuGroup").Items;

                foreach (var item in items)
                {
                    Assert.NotNull(await program.Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity));
                    await program.Executor.CancelAsync();
                }
            }
        }

        /// <summary>
        /// The types of the records the program writes.
        /// </summary>
        internal sealed class RecordTypes : List<string>, IRecordProcessor
        {
            public Task ProcessAsync(Record.Record record, string deviceSerialNumber)
            {
                Add(record.Type);
                return Task.FromResult(0);
            }
        }
    }
}
