/*
 * Loads the one main type data set into a simulated droplet balance and checks the result. The
 * balance's type definition number changes, its Approved value becomes 0 and a record of the
 * activity is written. After Finish, the home screen shows the new number.
 */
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
                // The chained assignment puts the same text into both the property and module
                // entry [0][5], so the activity's main number reads "3.1.7.0.2".
                program.Instrument.TypeDefinitionNumber = program.Instrument.Modules[0][5] = "3.1.7.0.2";
                await program.ConnectAsync();
                var activity = await program.StartAsync<Calralio.Balance.TypeData.TypeDataActivity>();
                Assert.Equal("3.1.7.0.2", activity.MainTdnr.ToString());

                // Single throws unless the balance offers exactly one main type data set.
                activity.SelectedTypeDataSet = activity.MainTypeDataSets.Single();
                await activity.LoadAsync();

                Assert.Equal(TypeDataActivityState.ReadyToFinish, activity.State);
                Assert.Equal("3.1.7.0.1", program.Instrument.TypeDefinitionNumber);
                Assert.Equal(0, program.Instrument.Approved);
                // The test polls until the record exists before it reads it with Contains.
                await Program.Until(() => program.Records.Of(typeof(Calralio.Balance.TypeData.TypeDataActivity)) != null);
                Assert.Contains("3.1.7.0.1", program.Records.Of(typeof(Calralio.Balance.TypeData.TypeDataActivity)));

                // Back on the home screen, the balance shows its new type definition number.
                activity.Finish();
                await Program.Until(() => (program.Executor.CurrentActivity as HomeActivity)?.DropLetBalanceState.Tdnr?.ToString() == "3.1.7.0.1");
            }
        }
    }
}
