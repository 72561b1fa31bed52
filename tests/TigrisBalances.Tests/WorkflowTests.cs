/*
 * Checks the chapter names that two maintenance workflows present. The MC maintenance on an AX26
 * must list its upcoming chapters in a fixed order ending with the family's final steps. The
 * maintenance dashboard on an XS204, with its screens made before the start, must give a non-empty
 * name to each chapter, each item and each upcoming chapter, including those of the cleaning and
 * inspection workflow taken from the device.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow.MC;
using PRIRONOR.Calralio.Balance.TigrisBalances.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using Xunit;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class McMaintenanceTests
    {
        [Fact]
        public async Task McMaintenance_LeadsThroughTheMcWorkflowsToTheFamilysFinalSteps()
        {
            using (var program = new Program("AX26"))
            {
                await program.ConnectAsync();

                var maintenance = await program.StartAsync<McMaintenanceExecutable>();

                // Compared as a sequence, so the order counts; the last entry is the display name
                // the core gives the final steps activity type.
                Assert.Equal(new[] { Text.AsFoundTestMCWorkflowTitle, Text.CleaningAndInspectionWorkflowTitle, Text.AsLeftTestMCWorkflowTitle, Text.ServiceDataWorkflowTitle, program.Core.GetActivityDisplayName(typeof(FinalStepsActivity)) },
                    maintenance.UpcomingChapters);
            }
        }
    }

    public class MaintenanceDashboardTests
    {
        /// <summary>
        /// The maintenance from its menu item, its dashboard made as the shell makes it: every chapter and step it shows,
        /// the chapters still to come and the steps of its cleaning and inspection have their names.
        /// </summary>
        [Fact]
        public async Task Maintenance_TheDashboardNamesEveryChapterAndStep()
        {
            using (var program = new Program("XS204"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var maintenance = await program.StartAsync<MaintenanceExecutable>();
                var dashboard = (Calralio.Balance.Workflow.Maintenance.MaintenanceActivityViewModel)screens[program.Executor.CurrentActivity];
                // The cleaning and inspection chapters come from the device's registered workflow
                // rather than from the dashboard, so both lists are joined before the check.
                var chapters = dashboard.Chapters.Concat(program.Device.GetInstance<ICleaningAndInspectionWorkflow>().Chapters);

                // Each chapter's own name is put in front of its items' names, so an empty chapter
                // name fails as well as an empty item name.
                Assert.All(chapters.SelectMany(chapter => chapter.Items.Select(item => item.Name).Prepend(chapter.Name)).Concat(maintenance.UpcomingChapters),
                    name => Assert.NotEmpty(name));
            }
        }
    }
}
