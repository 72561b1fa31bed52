using System.Threading.Tasks;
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
                program.WriteTypeDataSet(program.Instrument.TypeDefinitionNumber, "MX5");
                await program.ConnectAsync();
                var home = Assert.IsType<AxMxUmx.HomeScreen.HomeActivity>(program.Executor.CurrentActivity);

                var viewModel = new AxMxUmx.HomeScreen.HomeActivityViewModel(home, program.Core);
                Assert.True(viewModel.IsConnectedAndUpdated);
                Assert.Equal("4.10", viewModel.SwVersion);
                Assert.Equal(program.Instrument.TypeDefinitionNumber, viewModel.Tdnr);
            }
        }
    }
}
