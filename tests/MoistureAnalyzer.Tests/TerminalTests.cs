/*
 * Runs every item of the terminal test on an HX analyzer, where two tests are preset to be
 * refused. The refusal code decides each item's status, and Finish then turns one failure into a
 * failed result whose record is checked for the touch adjustment row.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.TerminalTest;
using PRIRONOR.Calralio.Style.Controls;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    public class TerminalTests
    {
        /// <summary>
        /// A test the terminal refuses with code 1 was not run (the operator left it); any other code fails it. One
        /// failed test fails the terminal test.
        /// </summary>
        [Fact]
        public async Task TerminalTest_RunsEachTestOnTheTerminal_RefusedTestsAreFailedOrNotRun_OneFailureFailsTheWhole()
        {
            using (var program = new Program())
            {
                // Code "2" is a refusal other than 1, so this test ends as Fail.
                program.Instrument.TerminalTestFailures["XU0017"] = "2";
                // Code 1 is the operator leaving the test, so it ends as NotRun rather than Fail.
                program.Instrument.TerminalTestFailures["XU1007"] = "1";
                await program.ConnectAsync();
                var terminalTest = await program.ActivateAsync<TerminalTestActivity>();

                foreach (var item in terminalTest.Items)
                {
                    await terminalTest.RunTest(item);
                }

                // With the other tests passing, the order shows XU0017 as the second item and
                // XU1007 as the fifth.
                Assert.Equal(new[] { ItemStatus.Pass, ItemStatus.Fail, ItemStatus.Pass, ItemStatus.Pass, ItemStatus.NotRun }, terminalTest.Items.Select(item => item.Status).ToArray());
                terminalTest.Finish();
                Assert.Equal(ExecutorResult.Failed, terminalTest.Result);
                // The record is found by the activity's full type name, which Last matches as the
                // first text.
                Assert.Contains("MoistureAnalyzer:TouchAdjustment", program.Records.Last(typeof(TerminalTestActivity).FullName));
            }
        }
    }
}
