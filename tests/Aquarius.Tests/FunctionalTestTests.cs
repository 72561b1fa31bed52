/*
 * Checks functional tests that run methods on the instrument of the Program fixture. A theory sets
 * the dDrive piston force to 200 and then to 300 and expects Passed and Failed, judged against the
 * limits the tool sends. Another test wraps the instrument's MethodWork delegate to log which
 * methods the power supply test starts, and walks that activity through its states. The last test
 * stores a piston force tool serial and expects it inside an input file placed in the instrument's
 * import file system.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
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
                // Keyed by the dDrive serial and set before connecting, so the force is in place
                // when the piston force test reads it.
                program.Instrument.PistonForces[Program.DDrive] = force;
                await program.ConnectAsync();
                var activity = await program.StartAsync<Test.DDrive.DDriveTestActivity>();
                // The piston force item is picked from the items of all checklist tests; Single
                // requires exactly one.
                var pistonForce = activity.ChecklistTests.SelectMany(test => test.Checklist).Single(item => item.TestType == AquariusTest.PistonForce);

                await activity.ExecuteTest(pistonForce);

                // Waits up to fifteen seconds for the method to finish before the item's result is
                // read.
                Assert.True(SpinWait.SpinUntil(() => activity.ChecklistTestState == ChecklistTestState.MethodFinishedState, 15000), activity.ChecklistTestState.ToString());
                Assert.Equal(expected, pistonForce.Result);
            }
        }

        [Fact]
        public async Task PowerSupply_RunsTheInstrumentsMethodAndFinishesWhenItIsDone()
        {
            using (var program = new Program())
            {
                var methods = new System.Collections.Generic.List<string>();
                // The original delegate is kept and called from the wrapper, so the instrument
                // still runs each method while its name is recorded.
                var run = program.Instrument.MethodWork;
                program.Instrument.MethodWork = (method, comment) =>
                {
                    methods.Add(method);
                    return run(method, comment);
                };
                await program.ConnectAsync();
                var activity = await program.StartAsync<Test.PowerSupply.PowerSupplyTestActivity>();
                // The activity first stops to wait for a configuration file to be chosen. The
                // first Proceed moves past that point and the method then runs.
                Assert.True(SpinWait.SpinUntil(() => activity.AquariusExecutorState == AquariusExecutorState.SelectConfigFileState, 10000));

                await activity.Proceed();
                Assert.True(SpinWait.SpinUntil(() => activity.AquariusExecutorState == AquariusExecutorState.MethodFinishedState, 15000), activity.AquariusExecutorState.ToString());
                // A second Proceed after the method has finished takes the activity to
                // FinishedState.
                await activity.Proceed();

                // Exactly one method must have run, and it must have this name.
                Assert.Equal(new[] { "SANTiEVAFTPow" }, methods);
                Assert.Equal(AquariusExecutorState.FinishedState, activity.AquariusExecutorState);
            }
        }

        [Fact]
        public async Task FunctionalTestTools_TheStoredPistonForceToolIsNamedInTheInputFileSentToTheInstrument()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var tools = await program.StartAsync<Data.ServiceTools.FunctionalTestTools.ManageFunctionalTestToolsActivity>();
                // The first tool entry with exactly one property is taken as the piston force
                // tool.
                var pistonForceTool = tools.FunctionalTestToolDataList.PropertiesList.First(tool => tool.Properties.Count == 1);
                ((CommonBaseClasses.Data.SingleStringBaseProperty)pistonForceTool.Properties.Single()).NewValue = "PF00000007";
                // Proceed stores the tool before the dDrive test starts, so that test can pick up
                // the stored serial.
                tools.Proceed();

                var activity = await program.StartAsync<Test.DDrive.DDriveTestActivity>();
                var pistonForce = activity.ChecklistTests.SelectMany(test => test.Checklist).Single(item => item.TestType == AquariusTest.PistonForce);
                await activity.ExecuteTest(pistonForce);

                Assert.True(SpinWait.SpinUntil(() => activity.ChecklistTestState == ChecklistTestState.MethodFinishedState, 15000), activity.ChecklistTestState.ToString());
                // Every file in the import file system is decoded as UTF-8, and one of them must
                // hold the serial inside the piston force tool element.
                var sent = program.Instrument.Files[Evteto.EFilesystem.KImport].Values.Select(file => System.Text.Encoding.UTF8.GetString(file));
                Assert.Contains(sent, file => file.Contains("<piston_force_tool_snr>PF00000007</piston_force_tool_snr>"));
            }
        }
    }
}
