using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.FinalSteps;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class FinalStepsTests
    {
        /// <summary>
        /// The final steps from the checklists menu of an AX line: the steps before the balance is handed back are
        /// shown, the user marks them done, and finishing them records them.
        /// </summary>
        [Fact]
        public async Task FinalSteps_ShowTheStepsBeforeTheHandOverAndAreRecordedOnFinish()
        {
            using (var program = new Program("AX26"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<FinalStepsActivity>();
                await activity.StartAsync();

                Assert.Equal(new[] { "EnsureBalanceIsInCustomerMode", "ConfirmInstrumentIsCleanAndReadyForUse", "DiscussOperationOfInstrument", "InformSupervisorAboutDeviations" },
                    activity.Checklist.Select(item => item.Identifier));
                foreach (var item in activity.Checklist)
                {
                    item.Options.Single(option => option.RelatedResult == ExecutorResult.Success).IsChecked = true;
                }

                Assert.Equal(ChecklistActivityState.ReadyToFinish, activity.State);
                await activity.Finish();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(typeof(FinalStepsActivity).FullName, program.Records.Types.Last());
            }
        }
    }
}
