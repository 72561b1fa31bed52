/*
 * Tests the load-data and maintenance workflows: the steps each chapter lists, their order, and
 * which of them can be started. In every workflow asserted here only the first step is startable
 * at the start. Later steps are reached by checking off or running the earlier ones. The nested
 * workflows of the maintenance executable are read by reflection from private fields of
 * MaintenanceBaseExecutable. Screens come from the dictionary that MakeScreens returns and are
 * polled for with Program.Until, because they appear after their activity starts. Step names are
 * compared through program.Core.GetActivityDisplayName, so the expectations track the display
 * names of the activity types.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Checklist.Cleaning;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;
using PRIRONOR.Calralio.Balance.DeviceConfiguration;
using PRIRONOR.Calralio.Balance.LoadData;
using PRIRONOR.Calralio.Balance.MarcoPolo.Checklist.FunctionTest;
using PRIRONOR.Calralio.Balance.MarcoPolo.Workflow;
using PRIRONOR.Calralio.Balance.Test.InternalWeightTest;
using PRIRONOR.Calralio.Balance.TypeData;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class WorkflowTests
    {
        [Fact]
        public async Task LoadData_ChainsCellDataTypeDataAndConfigurationInOrder_TypeDataAloneSkipsTheCellData()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var loadData = await program.StartExecutableAsync<LoadDataExecutable>();
                var items = loadData.Chapters.Single().Items;
                // The expected names are built from the activity types, so it is the order of the
                // three types that is checked.
                Assert.Equal(new[] { typeof(LoadCellDataActivity), typeof(TypeDataActivity), typeof(DeviceConfigurationActivity) }.Select(program.Core.GetActivityDisplayName),
                    items.Select(item => item.Name));
                // Only the cell data step can start at first; the two after it stay locked.
                Assert.Equal(new[] { true, false, false }, items.Select(loadData.CanStartItem));
                // Finishing is refused while steps remain undone.
                Assert.False(loadData.CanFinish);

                // Built directly rather than from the menu; the core is passed as both its first
                // and third arguments.
                var typeData = new LoadTypeDataExecutable(program.Core, program.RecordService, program.Core);
                // With only two items and no cell data step, its first item is startable and the
                // second is not.
                Assert.Equal(new[] { true, false }, typeData.Chapters.Single().Items.Select(typeData.CanStartItem));
            }
        }

        /// <summary>
        /// The load data workflow from its menu item, its dashboard made as the shell makes it: each step it shows has its name.
        /// </summary>
        [Fact]
        public async Task LoadData_TheDashboardNamesEveryStep()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                await program.StartExecutableAsync<LoadDataExecutable>();
                // The executor's current activity is the workflow itself, and its screen is the
                // dashboard.
                var dashboard = (LoadDataActivityViewModel)screens[program.Executor.CurrentActivity];

                Assert.All(dashboard.Chapters.SelectMany(chapter => chapter.Items), item => Assert.NotEmpty(item.Name));
            }
        }

        [Fact]
        public async Task Maintenance_LeadsFromPreparationThroughTheFamilysWorkflowsToTheFinalSteps()
        {
            using (var program = new Program("LA204C"))
            {
                await program.ConnectAsync();

                // The family's maintenance executable is cast to its shared base, which exposes
                // the chapters and UpcomingChapters.
                var maintenance = (BaseClasses.Workflow.Maintenance.MaintenanceBaseExecutable)await program.StartExecutableAsync<LAintCal.Workflow.Maintenance.MaintenanceExecutable>();

                // UpcomingChapters lists what follows preparation: four workflow titles, then the
                // final steps.
                Assert.Equal(new[]
                {
                    Calralio.Balance.Properties.Text.AsFoundTestWorkflowTitle, Calralio.Balance.Properties.Text.CleaningAndInspectionWorkflowTitle,
                    Calralio.Balance.Properties.Text.AsLeftTestWorkflowTitle, Calralio.Balance.Properties.Text.ServiceDataWorkflowTitle,
                    program.Core.GetActivityDisplayName(typeof(Calralio.Balance.Checklist.FinalSteps.FinalStepsActivity))
                }, maintenance.UpcomingChapters);
                // Preparation is the first chapter, so it is not among the upcoming ones.
                Assert.Equal(program.Core.GetActivityDisplayName(typeof(WorkflowBase.StdWfActivities.Preparation.PreparationActivity)), maintenance.Chapters.First().Name);

                // The cleaning and inspection of these balances with internal weight: its checks run in order.
                var cleaningAndInspection = (ICleaningAndInspectionWorkflow)typeof(BaseClasses.Workflow.Maintenance.MaintenanceBaseExecutable)
                    .GetField("_cleaningAndInspectionWorkflow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(maintenance);
                // All the checks sit in a single chapter, so Single throws if there are more.
                var items = cleaningAndInspection.Chapters.Single().Items;
                Assert.Equal(new[] { typeof(CleaningActivity), typeof(InspectionActivity), typeof(FunctionTestActivity), typeof(InternalWeightTestWithFallbackActivity) }
                    .Select(program.Core.GetActivityDisplayName), items.Select(item => item.Name));
                // Only cleaning can start first; each later check waits for the one before it.
                Assert.Equal(new[] { true, false, false, false }, items.Select(cleaningAndInspection.CanStartItem));
                // The last check, the internal weight test with fallback, cannot be skipped.
                Assert.True(items.Last().IsMandatory);
                // The inspection activity is taken from the core by its full type name and
                // initialized by hand, so its checklist is built without running the workflow.
                var inspection = (InspectionActivity)program.Core.RetrieveInstance<Activity.IActivity>(typeof(InspectionActivity).FullName);
                await inspection.InitializeAsync();
                // This model's inspection has seven checklist items.
                Assert.Equal(7, inspection.Checklist.Count());
            }
        }

        /// <summary>
        /// The maintenance from its menu item, its screens made as the shell makes them: the cleaning and the inspection of
        /// its cleaning and inspection checked off, then the function check started on its screen, one item ticked, reset
        /// (confirmed) and started again: its new items all ticked Pass offer Finish, which ends it passed and recorded and
        /// opens the step after it.
        /// </summary>
        [Fact]
        public async Task Maintenance_FunctionCheckResetOnItsScreen_IsCheckedOffAgainAndRecorded()
        {
            using (var program = new Program("LA204C"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var maintenance = (BaseClasses.Workflow.Maintenance.MaintenanceBaseExecutable)await program.StartExecutableAsync<LAintCal.Workflow.Maintenance.MaintenanceExecutable>();
                var cleaningAndInspection = (ICleaningAndInspectionWorkflow)typeof(BaseClasses.Workflow.Maintenance.MaintenanceBaseExecutable)
                    .GetField("_cleaningAndInspectionWorkflow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(maintenance);
                var steps = cleaningAndInspection.Chapters.Single().Items.Take(3).ToArray();
                // Cleaning and inspection are checked off as passed, which unlocks the function
                // check.
                await program.CheckOffAsync(maintenance, ExecutorResult.Passed, steps[0], steps[1]);

                maintenance.StartItem(steps[2]);
                var functionCheck = (FunctionTestActivity)maintenance.CurrentActivity;
                // The screen appears only after the activity starts, so the test waits for its
                // dictionary entry.
                await Program.Until(() => screens.ContainsKey(functionCheck));
                var screen = (FunctionTestActivityViewModel)screens[functionCheck];
                // Answers every cancel confirmation with yes and calls back, so the reset below
                // goes through without a user.
                screen.CancelConfirmationRequest.Raised += (sender, e) => { ((Prism.Interactivity.InteractionRequest.IConfirmation)e.Context).Confirmed = true; e.Callback(); };
                // A press may be ignored until the screen is ready; PressUntilTakenAsync keeps
                // pressing Proceed until the checklist reaches Started.
                await Program.PressUntilTakenAsync(screen.ProceedCommand, () => functionCheck.State == Activity.Checklist.ChecklistActivityState.Started);
                functionCheck.Checklist.First().Options.First().IsChecked = true;
                // The reset, once confirmed, takes the checklist out of Started, so Proceed has to
                // start it again.
                screen.ResetCommand.Execute();
                await Program.PressUntilTakenAsync(screen.ProceedCommand, () => functionCheck.State == Activity.Checklist.ChecklistActivityState.Started);
                // CheckAll ticks every item with the option whose related result is Passed.
                screen.CheckAllCommand.Execute(screen.ChecklistOptions.First(option => option.RelatedResult == ExecutorResult.Passed));

                // Proceed is offered only once every item is answered.
                Assert.True(screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();
                await Program.Until(() => functionCheck.State == Activity.Checklist.ChecklistActivityState.Finished);
                Assert.Equal(ExecutorResult.Passed, steps[2].Result);
                // The passed function check unlocks the fourth step, the internal weight test.
                Assert.True(cleaningAndInspection.CanStartItem(cleaningAndInspection.Chapters.Single().Items.ElementAt(3)));
                // The record is written after the check finishes, so the test polls for it.
                await Program.Until(() => program.Records.Texts.Any(texts => texts[0] == typeof(FunctionTestActivity).FullName));
            }
        }

        /// <summary>
        /// The adjustments the as-left tests of a balance missing its adjustments start with, each started from the
        /// maintenance workflow and run on its screen: the internal service adjustment puts the balance into service
        /// mode, the internal user adjustment after it takes it back to weighing mode, and the tests after the
        /// adjustments follow.
        /// </summary>
        [Fact]
        public async Task Maintenance_InternalUserAdjustmentAfterTheServiceOne_LeavesServiceModeAndOpensTheTestsAfterTheAdjustments()
        {
            using (var program = new Program("LA204C"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var maintenance = await program.StartExecutableAsync<LAintCal.Workflow.Maintenance.MaintenanceExecutable>();
                var asLeft = (BaseClasses.Workflow.AsLeftTest.AsLeftTestBaseWorkflow)typeof(BaseClasses.Workflow.Maintenance.MaintenanceBaseExecutable)
                    .GetField("_asLeftTestWorkflow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(maintenance);
                // For this balance the as-left chapter starts with these three adjustments, in
                // this order.
                var steps = asLeft.Chapters.Single().Items;
                Assert.Equal(new[] { typeof(Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivity),
                    typeof(Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivity),
                    typeof(Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustmentActivity) }.Select(program.Core.GetActivityDisplayName), steps.Select(step => step.Name));

                // The standard adjustment with DSM's reference weight on the pan, then the adjustments with the built-in weight,
                // each until the workflow is back on its dashboard.
                program.Instrument.LoadGram = 200m;
                maintenance.StartItem(steps[0]);
                var standardAdjustment = (Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivity)maintenance.CurrentActivity;
                await Program.Until(() => screens.ContainsKey(standardAdjustment));
                var standard = (Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivityViewModel)screens[standardAdjustment];
                // The first press starts the adjustment; the second, from ReadyToFinish, finishes
                // it.
                standard.ProceedCommand.Execute();
                await Program.Until(() => standardAdjustment.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);
                standard.ProceedCommand.Execute();
                // The next step can only be started from the dashboard, so the test waits until
                // the workflow has left this activity.
                await Program.Until(() => maintenance.CurrentActivity != standardAdjustment);
                program.Instrument.LoadGram = 0m;
                foreach (var step in steps.Skip(1))
                {
                    maintenance.StartItem(step);
                    var adjustment = (BaseClasses.Sensitivity.Adjustment.SensitivityAdjustmentActivityBase)maintenance.CurrentActivity;
                    await Program.Until(() => screens.ContainsKey(adjustment));
                    // Both built-in-weight adjustments share the sensitivity adjustment base
                    // types, so one loop drives them with the same two presses.
                    var screen = (BaseClasses.Sensitivity.Adjustment.SensitivityAdjustmentActivityViewModelBase)screens[adjustment];
                    screen.ProceedCommand.Execute();
                    await Program.Until(() => adjustment.State == BaseClasses.Sensitivity.Adjustment.SensitivityAdjustmentState.ReadyToFinish);
                    screen.ProceedCommand.Execute();
                    // As above, the next step waits until the workflow has left this adjustment.
                    await Program.Until(() => maintenance.CurrentActivity != adjustment);
                }

                Assert.False(program.Instrument.ServiceMode);
                // Retesting is reached only after all three adjustments have finished.
                Assert.Equal(BaseClasses.Workflow.AsLeftTest.AsLeftTestState.Retesting, asLeft.State);
                // The first item of the last chapter, the first test after the adjustments, is now
                // startable.
                Assert.True(asLeft.CanStartItem(asLeft.Chapters.Last().Items.First()));
            }
        }
    }
}
