/*
 * Tests the compact AX/MX line. It checks the values its home screen view model shows after
 * connecting, and runs its standard adjustment through the view model's ProceedCommand to the
 * written record.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Standard;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class CompactHomeTests
    {
        /// <summary>
        /// The home screen of an MX balance whose type data DSM holds reads the version and the type definition number from
        /// its "I3" answer.
        /// </summary>
        [Fact]
        public async Task Connect_CompactHomeScreenShowsTheBalancesTypeDefinitionNumber()
        {
            using (var program = new Program("MX5"))
            {
                // Stores a type data set under the instrument's own type definition number, so the
                // home screen finds data matching the connected balance.
                program.WriteTypeDataSet(program.Instrument.TypeDefinitionNumber, "MX5");
                await program.ConnectAsync();
                // After connecting, the executor's current activity must be the compact home
                // activity, which the view model below wraps.
                var home = Assert.IsType<AxMxUmx.HomeScreen.HomeActivity>(program.Executor.CurrentActivity);

                // The view model is built directly from the activity and Core, without
                // MakeScreens.
                var viewModel = new AxMxUmx.HomeScreen.HomeActivityViewModel(home, program.Core);
                Assert.True(viewModel.IsConnectedAndUpdated);
                Assert.Equal("4.10", viewModel.SwVersion);
                Assert.Equal(program.Instrument.TypeDefinitionNumber, viewModel.Tdnr);
            }
        }
    }

    public class CompactStandardAdjustmentTests
    {
        /// <summary>
        /// From its screen: Start runs the adjustment with DSM's reference weight on the pan, Finish records it.
        /// </summary>
        [Fact]
        public async Task StandardAdjustment_StartFromItsScreen_AdjustsWithTheWeightOnThePanAndRecordsItOnFinish()
        {
            using (var program = new Program("AX26"))
            {
                await program.ConnectAsync();
                // screens is indexed by activity to get the view model that drives it.
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<StandardAdjustmentActivity>();
                var screen = (StandardAdjustmentActivityViewModel)screens[activity];

                program.Instrument.LoadGram = 200m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == StandardAdjustmentState.Completed);
                screen.ProceedCommand.Execute();
                // Finishing is asynchronous, so the test waits for the finished record count
                // before checking the result.
                await Program.Until(() => program.Records.Finished == 1);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains("XP0603 200", program.Instrument.ReceivedLines);
                // Exactly one entry must appear in the instrument's adjustment history.
                Assert.Single(program.Instrument.AdjustmentHistory);
                Assert.Equal(typeof(StandardAdjustmentActivity).FullName, program.Records.Types.Single());
            }
        }
    }
}
