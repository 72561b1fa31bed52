/*
 * Checks the OEM maintenance workflows. StartAsync connects, activates a workflow executable from
 * the menu and returns it. Name gives an activity's display name as the core shows it, so expected
 * steps can be compared with the items' names. The tests compare chapters, item order and the
 * mandatory and next flags. The full maintenance run works every mandatory step on the dashboard's
 * screen until the final steps, then finishes the visit and waits for its record.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.OemBalances.Checklist;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Tests.Harness;
using PRIRONOR.Calralio.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// Connects first, so the program passed in must not be connected yet.
        /// </summary>
        private static async Task<WorkflowExecutable> StartAsync<T>(Program program)
        {
            await program.ConnectAsync();
            var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            // IsType fails unless the activated executable is exactly T, and the as cast then
            // returns it as a WorkflowExecutable.
            return Assert.IsType<T>(await program.Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity)) as WorkflowExecutable;
        }

        /// <summary>
        /// Items carry display names, so expected names come from the same lookup instead of fixed
        /// strings.
        /// </summary>
        private static string Name<T>(Program program) => program.Core.GetActivityDisplayName(typeof(T));

        [Fact]
        public async Task AsFoundTests_StartWithTheMandatorySensitivityTestAsTheNextStep()
        {
            using (var program = new Program("JALRATO"))
            {
                var executable = await StartAsync<Workflow.AsFoundTestExecutable>(program);

                // The as-found tests form one chapter.
                var tests = executable.Chapters.Single().Items;
                // The external sensitivity test must be the only mandatory test.
                Assert.Equal(new[] { Name<Test.Sensitivity.ExternalSensitivityTestActivity>(program) }, tests.Where(i => i.IsMandatory).Select(i => i.Name));
                // It must also be the only item flagged as next.
                Assert.Equal(tests.Where(i => i.IsMandatory), tests.Where(i => i.IsNext));
                // The chapter holds five tests in all.
                Assert.Equal(5, tests.Count);
            }
        }

        [Fact]
        public async Task LoadDataWorkflow_OfANetworkModule_LoadsCellTypeAndConfigurationDataInThisOrder()
        {
            using (var program = new Program("WMF"))
            {
                var executable = await StartAsync<WMF.Configuration.LoadDataExecutable>(program);

                var steps = executable.Chapters.Single().Items;
                // Order matters here: load cell data first, then type data, then device
                // configuration, all mandatory.
                Assert.Equal(new[] { Name<LoadData.LoadCellDataActivity>(program), Name<TypeData.TypeDataActivity>(program), Name<DeviceConfiguration.DeviceConfigurationActivity>(program) }, steps.Select(i => i.Name));
                Assert.All(steps, step => Assert.True(step.IsMandatory));
                // Starting the workflow already makes the WMF load data activity current.
                Assert.IsType<WMF.Configuration.LoadDataActivity>(program.Executor.CurrentActivity);
            }
        }

        [Fact]
        public async Task AsLeftTests_OfAModuleMissingItsUserCalibration_StartWithTheUserAdjustment()
        {
            using (var program = new Program("JALRATO"))
            {
                var executable = await StartAsync<Workflow.AsLeftTestExecutable>(program);

                // The adjustments are the last chapter. Because the module's user calibration is
                // not done, the chapter holds only the JALRATO external user sensitivity
                // adjustment, flagged as next.
                var adjustments = executable.Chapters.Last();
                Assert.Equal(Properties.Text.Adjustments, adjustments.Name);
                var next = Assert.Single(adjustments.Items);
                Assert.Equal(Name<JALRATO.Adjustment.Sensitivity.ExternalUser.ExternalUserSensitivityJalratoAdjustmentActivity>(program), next.Name);
                Assert.True(next.IsNext);
            }
        }

        [Fact]
        public async Task Maintenance_CleansAndInspectsWithTheModulesChecklist_AndBeginsWithThePreparation()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(Workflow.MaintenanceTestExecutable).FullName);
                var maintenance = (Workflow.MaintenanceTestExecutable)await program.Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity);

                // The upcoming chapters begin with the as-found tests and then cleaning and
                // inspection. The current chapter has one item, and it is next.
                Assert.Equal(new[] { Calralio.Balance.Properties.Text.AsFoundTestWorkflowTitle, Calralio.Balance.Properties.Text.CleaningAndInspectionWorkflowTitle },
                    maintenance.UpcomingChapters.Take(2));
                Assert.True(maintenance.Chapters.Single().Items.Single().IsNext);
                // The cleaning and inspection workflow sits in a private field of the base
                // executable and is read by reflection. Its single step is the module's mandatory
                // cleaning and inspection checklist.
                var cleaningAndInspection = (ICleaningAndInspectionWorkflow)typeof(MaintenanceBaseExecutable)
                    .GetField("_cleaningAndInspectionWorkflow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(maintenance);
                var step = cleaningAndInspection.Chapters.Single().Items.Single();
                Assert.Equal(program.Core.GetActivityDisplayName(typeof(CleaningAndInspectionActivity)), step.Name);
                Assert.True(step.IsMandatory);
            }
        }

        /// <summary>
        /// The module's maintenance from its menu item, each mandatory step in turn started on the dashboard's screen and
        /// done on its own: the checklists checked off as passed, the sensitivity tests with the reference weight on the
        /// pan, the service data as proposed. Then the final steps: each marked done and finished, and the dashboard's
        /// Finish records the visit.
        /// </summary>
        [Fact]
        public async Task Maintenance_EndsWithTheFinalSteps_WhoseFinishLetsTheDashboardFinishTheVisitWithItsRecord()
        {
            using (var program = new Program("JALRATO"))
            {
                var records = new RecordTexts();
                program.RecordService.AddProcessor(records);
                // The module's adjustments are all done, so that the tests as left come first.
                program.Instrument.Adjusted["XP0209"] = true;
                // The module's test specification in DSM: the sensitivity tests take their reference weight from it.
                var device = program.Store.Devices.Single();
                // The same manufacturer is set on the device and on the model's weighing
                // configuration.
                device.Manufacturer = "M";
                device.DeviceConfigurationWeighingData = new DSM.Arm.V1.DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" };
                program.Store.WeighingConfigurations.Add(new DsmServer.ModelWeighingConfiguration
                {
                    ModelName = "JALRATO",
                    Manufacturer = "M",
                    Configuration = new DSM.Arm.V1.ConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g",
                        Sensitivity = new DSM.Arm.V1.ConfigurationSensitivity { ReferenceWeight = 200m, Tolerance = 0.002m, WeightClass = "E2" } }
                });
                // The screens must exist before the workflow starts, so the dashboard's view model
                // can be found for the current activity.
                var screens = program.MakeScreens();
                var maintenance = await StartAsync<Workflow.MaintenanceTestExecutable>(program);
                var dashboard = (Calralio.Balance.Workflow.Maintenance.MaintenanceActivityViewModel)screens[program.Executor.CurrentActivity];
                // On each shown screen, the selector picks the first mandatory item that has not
                // passed and whose start command can run. The helper repeats this and returns the
                // final steps activity.
                var activity = await program.DoStepsUntilFinalStepsAsync(screens, shown => maintenance.Chapters.SelectMany(chapter => chapter.Items)
                    .First(item => item.IsMandatory && item.Result != ExecutorResult.Passed && shown.StartStepCommand.CanExecute(item)));

                // The returned activity must be shown on the final steps screen.
                Assert.IsType<FinalStepsActivityViewModel>(screens[activity]);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // Once the final steps have passed, the dashboard can proceed, and proceeding sets
                // the maintenance result to Passed.
                Assert.True(dashboard.ProceedCommand.CanExecute());
                dashboard.ProceedCommand.Execute();
                Assert.Equal(ExecutorResult.Passed, maintenance.Result);
                // The visit record is found by the maintenance executable's type name, and it may
                // arrive after Proceed returns.
                await Program.Until(() => records.Texts.Any(texts => texts[0] == typeof(Workflow.MaintenanceTestExecutable).FullName));
            }
        }
    }
}
