/*
 * Loads a chosen type data set through TypeDataActivity and checks its record. After the activity
 * is finished, it checks that the home activity shows the bridge's new type definition number.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Tests.Harness;
using Xunit;
using TypeDataActivity = PRIRONOR.Calralio.Balance.TypeData.TypeDataActivity;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class TypeDataTests
    {
        [Fact]
        public async Task TypeData_LoadsTheChosenSetIntoTheBridgeRecordsItAndTheHomeScreenReadsIt()
        {
            using (var program = new Program())
            {
                var records = new RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var activity = await program.StartAsync<TypeDataActivity>();

                activity.SelectedTypeDataSet = activity.MainTypeDataSets.Single(set => set.Tdnr.ToString() == "1.2.3.4.6");
                await activity.LoadAsync();

                Assert.Equal(TypeDataActivityState.ReadyToFinish, activity.State);
                await Program.Until(() => records.Texts.Any(texts => texts[0] == typeof(TypeDataActivity).FullName && texts.Contains("1.2.3.4.6")));

                // Back on the home screen, the balance shows the bridge's new type definition number.
                activity.Finish();
                // CurrentActivity is read with as and ?., so the poll keeps going instead of
                // throwing while another activity or no bridge number is current.
                await Program.Until(() => (program.Executor.CurrentActivity as Analytical.HomeActivity)?.DaVinciBalanceState.BridgeTdnr?.ToString() == "1.2.3.4.6");
            }
        }
    }
}
