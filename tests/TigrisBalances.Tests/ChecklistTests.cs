/*
 * Runs the function test checklist of an X6002S. It checks that the four steps come in order,
 * marks all but the peripheral test as passed, and checks that one failed step makes the whole
 * activity Failed and writes one record.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.Checklist.FunctionTest;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class FunctionTestTests
    {
        [Fact]
        public async Task FunctionTest_FailsWhenOneOfTheFourStepsFailsAndRecordsTheChecklist()
        {
            using (var program = new Program("X6002S"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<FunctionTestActivity>();
                await activity.StartAsync();

                Assert.Equal(new[] { "PerformStartupOfBalance", "PerformAdjustment", "PerformSensitivityTest", "PerformPeripheralTest" },
                    activity.Checklist.Select(item => item.Identifier));
                foreach (var item in activity.Checklist)
                {
                    // Each item's options are matched by RelatedResult (Pass or Fail). Single()
                    // requires exactly one such option per item, and only PerformPeripheralTest
                    // gets Fail.
                    item.Options.Single(option => option.RelatedResult == (item.Identifier == "PerformPeripheralTest" ? ExecutorResult.Fail : ExecutorResult.Pass)).IsChecked = true;
                }

                // ReadyToFinish is expected only once every item has a checked option.
                Assert.Equal(ChecklistActivityState.ReadyToFinish, activity.State);
                await activity.Finish();

                // The option results are Pass/Fail, but the activity's result is read as Failed.
                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Equal(typeof(FunctionTestActivity).FullName, program.Records.Types.Single());
            }
        }
    }
}
