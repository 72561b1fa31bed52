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
                Assert.Equal(new[] { typeof(LoadCellDataActivity), typeof(TypeDataActivity), typeof(DeviceConfigurationActivity) }.Select(program.Core.GetActivityDisplayName),
                    items.Select(item => item.Name));
                Assert.Equal(new[] { true, false, false }, items.Select(loadData.CanStartItem));
                Assert.False(loadData.CanFinish);

                var typeData = new LoadTypeDataExecutable(program.Core, program.RecordService, program.Core);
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

                var maintenance = (BaseClasses.Workflow.Maintenance.MaintenanceBaseExecutable)await program.StartExecutableAsync<LAintCal.Workflow.Maintenance.MaintenanceExecutable>();

                Assert.Equal(new[]
                {
                    Calralio.Balance.Properties.Text.AsFoundTestWorkflowTitle, Calralio.Balance.Properties.Text.CleaningAndInspectionWorkflowTitle,
                    Calralio.Balance.Properties.Text.AsLeftTestWorkflowTitle, Calralio.Balance.Properties.Text.ServiceDataWorkflowTitle,
                    program.Core.GetActivityDisplayName(typeof(Calralio.Balance.Checklist.FinalSteps.FinalStepsActivity))
                }, maintenance.UpcomingChapters);
                Assert.Equal(program.Core.GetActivityDisplayName(typeof(WorkflowBase.StdWfActivities.Preparation.PreparationActivity)), maintenance.Chapters.First().Name);

                // The cleaning and inspection of these balances with internal weight: its checks run in order.
                var cleaningAndInspection = (ICleaningAndInspectionWorkflow)typeof(BaseClasses.Workflow.Maintenance.MaintenanceBaseExecutable)
                    .GetField("_cleaningAndInspectionWorkflow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(maintenance);
                var items = cleaningAndInspection.Chapters.Single().Items;
                Assert.Equal(new[] { typeof(CleaningActivity), typeof(InspectionActivity), typeof(FunctionTestActivity), typeof(InternalWeightTestWithFallbackActivity) }
                    .Select(program.Core.GetActivityDisplayName), items.Select(item => item.Name));
                Assert.Equal(new[] { true, false, false, false }, items.Select(cleaningAndInspection.CanStartItem));
                Assert.True(items.Last().IsMandatory);
                var inspection = (InspectionActivity)program.Core.RetrieveInstance<Activity.IActivity>(typeof(InspectionActivity).FullName);
                await inspection.InitializeAsync();
                Assert.Equal(7, inspection.Checklist.Count());
            }
        }
    }
}
