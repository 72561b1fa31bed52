using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    public class FunctionalTestTests
    {
        [Theory]
        [InlineData(200, ExecutorResult.Passed)]
        [InlineData(300, ExecutorResult.Failed)]
        public async Task DDrivePistonForce_ForceOfTheConnectedDriveIsJudgedAgainstTheLimitsTheToolSends(int force, ExecutorResult expected)
        {
            using (var program = new Program())
            {
                program.Instrument.PistonForces[Program.DDrive] = force;
                await program.ConnectAsync();
                var activity = await program.StartAsync<Test.DDrive.DDriveTestActivity>();
                var pistonForce = activity.ChecklistTests.SelectMany(test => test.Checklist).Single(item => item.TestType == AquariusTest.PistonForce);

                await activity.ExecuteTest(pistonForce);

                Assert.True(SpinWait.SpinUntil(() => activity.ChecklistTestState == ChecklistTestState.MethodFinishedState, 15000), activity.ChecklistTestState.ToString());
                Assert.Equal(expected, pistonForce.Result);
            }
        }
    }
}
