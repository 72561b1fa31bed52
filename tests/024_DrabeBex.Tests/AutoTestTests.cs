using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Pumps;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Tests
{
    public class PumpsTestTests
    {
        /// <summary>
        /// The stand-in has no pump on the first output: the test fails with the instrument library's reason.
        /// </summary>
        [Fact]
        public async Task PumpTest_PumpMissing_FailsWithTheInstrumentsReason()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<PumpsTestActivity>();

                await activity.StartPump1TestAsync();
                await activity.Proceed();

                Assert.Equal(PumpsTestState.PumpTestFailedState, activity.ActPumpsTestState);
                Assert.Equal(ExecutorResult.Failed, activity.Checklist.First().Options.First(option => option.IsChecked).RelatedResult);
                Assert.Contains("not present", activity.ErrorList.Single().ItemText3);
                Assert.Equal(8, activity.PumpTestResults.Count);
            }
        }
    }
}
