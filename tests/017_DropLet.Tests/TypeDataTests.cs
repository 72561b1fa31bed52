using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DropLet.Tests
{
    public class TypeDataTests
    {
        [Fact]
        public async Task TypeData_TheChosenSetIsLoadedIntoTheBalanceAndRecorded()
        {
            using (var program = new Program())
            {
                program.Instrument.TypeDefinitionNumber = "3.1.7.0.2";
                await program.ConnectAsync();
                var activity = await program.StartAsync<Calralio.Balance.TypeData.TypeDataActivity>();

                activity.SelectedTypeDataSet = activity.MainTypeDataSets.Single();
                await activity.LoadAsync();

                Assert.Equal(TypeDataActivityState.ReadyToFinish, activity.State);
                Assert.Equal("3.1.7.0.1", program.Instrument.TypeDefinitionNumber);
                Assert.Contains("XP0335 0", program.Instrument.ReceivedLines);
                await Program.Until(() => program.Records.Of(typeof(Calralio.Balance.TypeData.TypeDataActivity)) != null);
                Assert.Contains("3.1.7.0.1", program.Records.Of(typeof(Calralio.Balance.TypeData.TypeDataActivity)));
            }
        }
    }
}
