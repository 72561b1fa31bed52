using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.Workflow.Maintenance;
using PRIRONOR.Calralio.Tests.Harness;
using PRIRONOR.Calralio.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// The cleaning and inspection stage of the maintenance workflow that the menu starts.
        /// </summary>
        private static CleaningAndInspectionWorkflow CleaningAndInspection(Program program)
        {
            var maintenance = program.Core.RetrieveInstance<IExecutable>(typeof(MaintenanceExecutable).FullName);
            return (CleaningAndInspectionWorkflow)typeof(MaintenanceBaseExecutable)
                .GetField("_cleaningAndInspectionWorkflow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(maintenance);
        }

        [Fact]
        public async Task MaintenanceCleaningAndInspection_OpensStepByStep_TheNextStepAfterTheCleaningIsDone()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var workflow = CleaningAndInspection(program);
                var steps = workflow.Chapters.Single().Items;
                Assert.Equal(new[] { true, false, false, false, false }, steps.Select(workflow.CanStartItem));

                var cleaning = (ChecklistActivity)((ActivityWorkflowItem)steps[0]).CreateActivity();
                await cleaning.InitializeAsync();
                await cleaning.ActivateAsync();
                await cleaning.StartAsync();
                foreach (var item in cleaning.Checklist)
                {
                    item.Options.First(option => option.RelatedResult == ExecutorResult.Pass).IsChecked = true;
                }
                await cleaning.Finish();

                Assert.Equal(new[] { true, true, false, false, false }, steps.Select(workflow.CanStartItem));
                Assert.False(workflow.CanFinish);
            }
        }

        /// <summary>
        /// Which steps there are and which must be done: the door test for the analytical balances whose terminal
        /// has door keys, the internal weight test for the models that are not approved.
        /// </summary>
        [Theory]
        [InlineData("XPR205", "Cleaning*, Inspection*, Terminal, Doors*, InternalWeight*")]
        [InlineData("XPR205/A", "Cleaning*, Inspection*, Terminal, Doors*, InternalWeight")]
        [InlineData("XPR2002S", "Cleaning*, Inspection*, Terminal, InternalWeight*")]
        public async Task MaintenanceCleaningAndInspection_HasTheStepsOfTheBalance(string model, string steps)
        {
            using (var program = new Program(model))
            {
                await program.ConnectAsync();
                var workflow = CleaningAndInspection(program);

                var names = new[] { "Cleaning", "Inspection", "Terminal", "Doors", "InternalWeight" }.Where(name => name != "Doors" || steps.Contains("Doors")).ToArray();
                Assert.Equal(steps, string.Join(", ", workflow.Chapters.Single().Items.Select((item, i) => names[i] + (item.IsMandatory ? "*" : ""))));
            }
        }

        /// <summary>
        /// The maintenance from its menu item, each next step started on the dashboard's screen and done on its own: the
        /// checklists checked off as passed, the sensitivity tests with the reference weight on the pan, the service data
        /// as proposed. Then the final steps: each marked done and finished, and the dashboard's Finish records the visit.
        /// </summary>
        [Fact]
        public async Task Maintenance_EndsWithTheFinalSteps_WhoseFinishLetsTheDashboardFinishTheVisitWithItsRecord()
        {
            using (var program = new Program())
            {
                var records = new RecordTexts();
                program.RecordService.AddProcessor(records);
                // The balance's adjustments are all done, so that the tests as left come first.
                program.Instrument.Adjusted["XP0209"] = true;
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var maintenance = await program.StartAsync<MaintenanceExecutable>();
                var dashboard = (MaintenanceActivityViewModel)screens[program.Executor.CurrentActivity];
                var activity = await program.DoStepsUntilFinalStepsAsync(screens, shown => maintenance.Chapters.SelectMany(chapter => chapter.Items).Single(item => item.IsNext));

                Assert.IsType<FinalStepsActivityViewModel>(screens[activity]);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.True(dashboard.ProceedCommand.CanExecute());
                dashboard.ProceedCommand.Execute();
                Assert.Equal(ExecutorResult.Passed, maintenance.Result);
                await Program.Until(() => records.Texts.Any(texts => texts[0] == typeof(MaintenanceExecutable).FullName));
            }
        }
    }
}
