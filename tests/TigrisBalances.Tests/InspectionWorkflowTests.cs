using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.TigrisBalances.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class InspectionWorkflowTests
    {
        /// <summary>
        /// The maintenance from its menu item: its cleaning and then its inspection step are started from the workflow
        /// and checked off on their screens (all passed, then Finish).
        /// </summary>
        [Theory]
        [InlineData("XP205")]
        [InlineData("XS6002S")]
        public async Task Maintenance_CleaningAndInspectionSteps_RunToPassedFromTheWorkflow(string model)
        {
            using (var program = new Program(model))
            {
                await program.ConnectAsync();
                var maintenance = await program.StartAsync<MaintenanceExecutable>();
                var steps = program.Device.GetInstance<ICleaningAndInspectionWorkflow>().Chapters.Single().Items.Take(2).ToArray();
                await program.CheckOffAsync(maintenance, ExecutorResult.Passed, steps);

                Assert.All(steps, step => Assert.Equal(ExecutorResult.Passed, step.Result));
            }
        }
    }
}
