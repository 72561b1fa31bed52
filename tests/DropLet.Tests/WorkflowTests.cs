/*
 * Runs the droplet balance program against a simulated instrument and checks how its workflows are
 * put together. Each test creates a Program in a using block, connects, and starts an executable
 * or activity. It then compares chapter items by display name, by their mandatory flag and by
 * whether the executable lets them start. The maintenance and SmartCheck tests also follow the
 * preventive report file from its creation through cancellation or upload to the store.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.DropLet.Checklist;
using PRIRONOR.Calralio.Balance.DropLet.CreateSmartCheckReport;
using PRIRONOR.Calralio.Balance.DropLet.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.DropLet.Test.Sensitivity.External;
using PRIRONOR.Calralio.Balance.DropLet.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DropLet.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// Expected item lists are built from the core's display names, so the comparisons use the
        /// same text the chapters carry in any language.
        /// </summary>
        private static string Name<T>(Program program) => program.Core.GetActivityDisplayName(typeof(T));

        [Fact]
        public async Task AsFoundTests_TheSensitivityTestIsMandatoryTheRepeatabilityTestOptional()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var executable = await program.StartAsync<AsFoundTestExecutable>();

                var tests = executable.Chapters.Single().Items;
                Assert.Equal(new[] { Name<ExternalRepeatabilityDropletTestActivity>(program), Name<ExternalSensitivityDropletTestActivity>(program) }, tests.Select(i => i.Name));
                Assert.Equal(new[] { false, true }, tests.Select(i => i.IsMandatory));
            }
        }

        [Fact]
        public async Task AsLeftTests_OfABalanceMissingItsUserCalibration_StartWithTheUserAdjustment()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                // The instrument's Adjusted entries are left as they are, so the as-left chapter
                // is expected to hold only the user sensitivity adjustment, and it must be
                // startable.
                var executable = await program.StartAsync<AsLeftTestExecutable>();

                var adjustments = executable.Chapters.Single();
                Assert.Equal(Calralio.Balance.Properties.Text.Adjustments, adjustments.Name);
                var adjustment = Assert.Single(adjustments.Items);
                Assert.Equal(Name<Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity>(program), adjustment.Name);
                Assert.True(executable.CanStartItem(adjustment));
            }
        }

        [Fact]
        public async Task AsLeftTests_OfAnAdjustedBalance_StartWithTheTests()
        {
            using (var program = new Program())
            {
                // The adjusted flag is set before ConnectAsync so the executable sees it when it
                // builds its chapter. That is the only difference from the test above, and it
                // turns the chapter into the two tests.
                program.Instrument.Adjusted["XP0209"] = true;
                await program.ConnectAsync();

                var executable = await program.StartAsync<AsLeftTestExecutable>();

                var tests = executable.Chapters.Single().Items;
                Assert.Equal(new[] { Name<ExternalRepeatabilityDropletTestActivity>(program), Name<ExternalSensitivityDropletTestActivity>(program) }, tests.Select(i => i.Name));
                // Both tests may be started in any order, but the executable cannot finish before
                // they have run.
                Assert.All(tests, test => Assert.True(executable.CanStartItem(test)));
                Assert.False(executable.CanFinish);
            }
        }

        [Fact]
        public async Task LoadData_LoadsTheCellDataBeforeTheTypeData()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var executable = await program.StartAsync<LoadDataExecutable>();

                var steps = executable.Chapters.Single().Items;
                Assert.Equal(new[] { Name<LoadData.LoadCellDataActivity>(program), Name<Calralio.Balance.TypeData.TypeDataActivity>(program) }, steps.Select(i => i.Name));
                // The method group is passed to Select, so each step is checked in turn: the cell
                // data step is startable and the type data step waits.
                Assert.Equal(new[] { true, false }, steps.Select(executable.CanStartItem));
                // Starting the executable leaves a LoadDataActivity current rather than one of the
                // step activities.
                Assert.IsType<LoadDataActivity>(program.Executor.CurrentActivity);
            }
        }

        [Fact]
        public async Task Maintenance_KeepsThePreventiveReportWhileItRunsAndEndsWithTheSmartCheckReport()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var maintenance = await program.StartAsync<MaintenanceDropletExecutable>();

                // The search covers every folder under ApplicationData, and Single fails on zero
                // matches or on several. The test therefore needs exactly one preventive report
                // while the maintenance runs.
                string report = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "17_Preventive.bin", SearchOption.AllDirectories).Single();
                Assert.Contains(Name<CreateSmartCheckReportActivity>(program), maintenance.UpcomingChapters);

                // The cleaning and inspection of the droplet balance: its checks run in order.
                var cleaningAndInspection = program.Device.GetInstance<ICleaningAndInspectionWorkflow>();
                var checks = cleaningAndInspection.Chapters.Single().Items;
                Assert.Equal(new[] { Name<CleaningActivity>(program), Name<InspectionActivity>(program), Name<FunctionCheckActivity>(program) }, checks.Select(i => i.Name));
                // Of the three checks, only cleaning can start at the beginning; inspection and
                // the function check wait their turn.
                Assert.Equal(new[] { true, false, false }, checks.Select(cleaningAndInspection.CanStartItem));

                // Cancelling the maintenance is expected to delete the preventive report found
                // above.
                await maintenance.CancelAsync();
                Assert.False(File.Exists(report));
            }
        }
    
        /// <summary>
        /// The maintenance collects the results of its steps in its preventive report; its last step, the SmartCheck
        /// report, summarizes them and hands the report to DSM.
        /// </summary>
        [Fact]
        public async Task SmartCheckReport_SummarizesTheTestsOfTheMaintenanceForDsm()
        {
            using (var program = new Program())
            {
                // The store gets the "Preventive" document type before connecting. The uploaded
                // file is later looked up by a key containing that folder name.
                program.Store.ServiceDocumentTypes.Add("Preventive");
                await program.ConnectAsync();
                // As the maintenance begins its preventive report (its steps run inside it in the program).
                var files = program.Device.GetInstance<ICustomerReportFileHandler>();
                // The report type is set as active before the file is created, in that order, as
                // the maintenance would do.
                files.SetActTypeOfCustomerReport(TypeOfReport.Preventive);
                files.CreateFile(TypeOfReport.Preventive);
                // The sensitivity test run here puts its as-found result into the open preventive
                // report.
                await SensitivityTestTests.TestAsync(program, 0.00001m);

                // Once the program is back on its home screen.
                var report = (CreateSmartCheckReportActivity)await program.Executor.ActivateActivityAsync(typeof(CreateSmartCheckReportActivity).FullName, Core.ActivationFlags.IsUserActivity | Core.ActivationFlags.Enqueue);
                // The activity waits for the user before creating anything, and ProceedAsync moves
                // it to Created.
                Assert.Equal(WorkflowBase.CreateRecord.CreateRecordState.WaitForCreating, report.State);
                await report.ProceedAsync();

                Assert.Equal(WorkflowBase.CreateRecord.CreateRecordState.Created, report.State);
                // Assert.Single with a predicate requires exactly one stored file whose key
                // contains the \Preventive\ folder, and returns it.
                var uploaded = Assert.Single(program.Store.Files, file => file.Key.Contains(@"\Preventive\"));
                // The sensitivity test as found: the deviation of the pipette weight.
                Assert.Contains("Label=\"Deviation\" Key=\"\" AsFound=\"0.0001 g\" AsLeft=\"N/A\"", System.Text.Encoding.UTF8.GetString(uploaded.Value));
            }
        }

        [Fact]
        public async Task SmartCheckReport_WithoutTheTechniciansRight_IsRefused()
        {
            // The rights text given to Program sets ServiceDocument87 to False for this run.
            using (var program = new Program(rights: "<ServiceDocument87>False</ServiceDocument87>"))
            {
                await program.ConnectAsync();

                var report = (CreateSmartCheckReportActivity)await program.Executor.ActivateActivityAsync(typeof(CreateSmartCheckReportActivity).FullName, Core.ActivationFlags.IsUserActivity);

                // The activity lands in Error right after activation, without ProceedAsync, and is
                // not enqueued as in the test above.
                Assert.Equal(WorkflowBase.CreateRecord.CreateRecordState.Error, report.State);
            }
        }
    }
}
