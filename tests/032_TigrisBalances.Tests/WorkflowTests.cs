using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow.MC;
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

                Assert.Equal(new[] { Text.AsFoundTestMCWorkflowTitle, Text.CleaningAndInspectionWorkflowTitle, Text.AsLeftTestMCWorkflowTitle, Text.ServiceDataWorkflowTitle, program.Core.GetActivityDisplayName(typeof(FinalStepsActivity)) },
                    maintenance.UpcomingChapters);
            }
        }
    }
}
